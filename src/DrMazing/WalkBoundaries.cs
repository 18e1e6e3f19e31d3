/*
 * Holds four integer walk limits (up, down, left and right) that ReadBoundaries fills from a
 * "|"-separated cell.
 */
namespace DrMazing
{
    public class WalkBoundaries
    {
        public int UpLimit
        {
            get;
            set;
        }
        public int DownLimit
        {
            get;
            set;
        }
        public int LeftLimit
        {
            get;
            set;
        }
        public int RightLimit
        {
            get;
            set;
        }
    }
}
