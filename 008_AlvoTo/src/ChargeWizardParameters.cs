namespace AlvoTo
{
    /// <summary>
    /// The pressure sweep that ChargeForm edits: it reads them into its inputs and writes every
    /// change back.
    /// </summary>
    public class ChargeWizardParameters
    {
        public double StartPressure { get; set; }

        public double EndPRessure { get; set; }

        public double PressureIncrement { get; set; }

        public int TimeStep { get; set; }

        public bool APM { get; set; }
    }
}
