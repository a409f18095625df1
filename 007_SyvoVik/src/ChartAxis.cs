namespace SyvoVik
{
    /// <summary>
    /// The CSAxis.Position values named for each axis. They are constants rather than enums
    /// because the viewer switches on the int Position; they are the AxisLayoutAlignment values.
    /// </summary>
    public static class ChartAxis
    {
        public static class XAxisPosition
        {
            public const int Left = (int)AxisLayoutAlignment.Near;
            public const int Center = (int)AxisLayoutAlignment.Center;
            public const int Right = (int)AxisLayoutAlignment.Far;
        }

        public static class YAxisPosition
        {
            public const int Top = (int)AxisLayoutAlignment.Near;
            public const int Center = (int)AxisLayoutAlignment.Center;
            public const int Bottom = (int)AxisLayoutAlignment.Far;
        }
    }
}
