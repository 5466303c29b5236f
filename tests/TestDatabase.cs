using System;
using Example;

namespace EntitiesExportImport.Tests
{
    /// <summary>
    /// An in-memory database of its own for one test (until tests/Support lands).
    /// </summary>
    internal static class TestDatabase
    {
        public static EntityDatabase Create()
        {
            var database = new EntityDatabase(EntityDatabase.InMemoryConnectionString(Guid.NewGuid().ToString("N")));
            database.CreateSchema();
            return database;
        }
    }
}
