namespace Lorderix
{
    /// <summary>
    /// A pair of ints, such as a width and a height.
    /// </summary>
    public struct Point2
    {
        public int X;
        public int Y;

        public Point2(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
