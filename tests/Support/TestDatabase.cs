using System;
using Example;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using Xunit;

// The tests share one session factory (and the entity type registration of EntityService), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EntitiesExportImportTests.Support
{
    /// <summary>
    /// An empty database for one test: the in-memory database of the example's host code, its tables dropped and
    /// created again from the mapping (with the DatabaseSchema row). The session factory is built once and reused.
    /// </summary>
    public sealed class TestDatabase
    {
        private static readonly Lazy<EntityDatabase> SharedDatabase = new Lazy<EntityDatabase>(
            () => new EntityDatabase(EntityDatabase.InMemoryConnectionString("EntitiesExportImport.Tests")));

        public TestDatabase()
        {
            Database.CreateSchema();
        }

        public EntityDatabase Database
        {
            get { return SharedDatabase.Value; }
        }

        public RiaSession OpenSession()
        {
            return Database.OpenSession();
        }

        /// <summary>
        /// Saves the entities, then empties the session: what the test does next reads what the database holds.
        /// </summary>
        public static void Save(ISession session, params object[] entities)
        {
            foreach (object entity in entities)
            {
                session.Save(entity);
            }

            session.Flush();
            session.Clear();
        }
    }
}
