namespace Example
{
    public static partial class Builders
    {
        private static void RegisterMaze()
        {
        }
    }
}
