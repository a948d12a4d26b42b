namespace MisaVan
{
    /// <summary>
    /// A board position, row first.
    /// </summary>
    public class Cell
    {
        public int row;
        public int col;

        public Cell(int row, int col)
        {
            this.row = row;
            this.col = col;
        }
    }
}
