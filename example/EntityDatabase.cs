using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Mapping;
using Ixtevo.RiaFramework.RiaServices;
using Microsoft.Data.Sqlite;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Dialect;
using NHibernate.Tool.hbm2ddl;
using SqlServerStandIn;

namespace Example
{
    /// <summary>
    /// The product database as the server sets it up: NHibernate over the SQL Server stand-in (SQLite),
    /// with the entity mapping, the known entity types registered, and sessions opened as <see cref="RiaSession"/>.
    /// </summary>
    public class EntityDatabase : IDisposable
    {
        private readonly SqliteConnection keepAliveConnection;

        /// <summary>
        /// Builds the session factory on the database of the connection string. An in-memory database
        /// (Mode=Memory) is kept alive until this object is disposed.
        /// </summary>
        public EntityDatabase(string connectionString)
        {
            ConnectionString = connectionString;
            if (new SqliteConnectionStringBuilder(connectionString).Mode == SqliteOpenMode.Memory)
            {
                keepAliveConnection = new SqliteConnection(connectionString);
                keepAliveConnection.Open();
            }

            Configuration = new Configuration();
            Configuration.DataBaseIntegration(db =>
            {
                db.Dialect<SQLiteDialect>();
                db.Driver<SqlServerStandInDriver>();
                db.ConnectionString = connectionString;
                db.KeywordsAutoImport = Hbm2DDLKeyWords.None;
            });
            Configuration.SetProperty(NHibernate.Cfg.Environment.SqliteBinaryGuid, "false");
            EntityMapping.Configure(Configuration);
            SessionFactory = Configuration.BuildSessionFactory();
            EntityService.RegisterSessionFactory(SessionFactory);
        }

        public string ConnectionString { get; }

        public Configuration Configuration { get; }

        public ISessionFactory SessionFactory { get; }

        /// <summary>
        /// The connection string of a database file.
        /// </summary>
        public static string FileConnectionString(string path)
        {
            return new SqliteConnectionStringBuilder { DataSource = path }.ToString();
        }

        /// <summary>
        /// The connection string of a named in-memory database, shared by the connections of this process.
        /// </summary>
        public static string InMemoryConnectionString(string name)
        {
            return new SqliteConnectionStringBuilder { DataSource = name, Mode = SqliteOpenMode.Memory, Cache = SqliteCacheMode.Shared }.ToString();
        }

        /// <summary>
        /// Creates the schema from the mapping (dropping the tables first) and records the schema
        /// version in the <see cref="DatabaseSchema"/> entity.
        /// </summary>
        public void CreateSchema()
        {
            new SchemaExport(Configuration).Create(false, true);
            using (ISession session = SessionFactory.OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                session.Save(new DatabaseSchema
                {
                    SchemaNumber = SchemaExtensions.CompatibleSchemaVersion,
                    LastUpgradedAt = DateTime.UtcNow
                });
                transaction.Commit();
            }
        }

        /// <summary>
        /// Opens a session on the database.
        /// </summary>
        public RiaSession OpenSession()
        {
            return new RiaSession(SessionFactory.OpenSession());
        }

        public void Dispose()
        {
            SessionFactory.Dispose();
            keepAliveConnection?.Dispose();
            SqliteConnection.ClearPool(new SqliteConnection(ConnectionString));
        }
    }
}
