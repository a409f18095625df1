namespace SyvoVik
{
	//Simple class to hold 2D points
	public class Point
	{
		public double X;
		public double Y;

		public Point(double x, double y)
		{
			X = x;
			Y = y;
		}
	}
}
