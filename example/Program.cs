namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Builders.RegisterAll();
            return 0;
        }
    }
}
