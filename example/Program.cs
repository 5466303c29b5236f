using System;

namespace Example
{
    /// <summary>
    /// Creates a database file with the schema of the entities: Example &lt;database file&gt;.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Example <database file>");
                return 1;
            }

            using (EntityDatabase database = new EntityDatabase(EntityDatabase.FileConnectionString(args[0])))
            {
                database.CreateSchema();
            }

            Console.WriteLine("Created " + args[0]);
            return 0;
        }
    }
}
