/*
 * Generates ids from one shared counter per session factory. The counter lives in a weak table
 * keyed by the factory. The first Generate call for a factory seeds it, under a lock, from the
 * maximum id of each hierarchy mapped to this generator. Every call then increments the counter.
 * The definition class lets mapping by code name the generator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using NHibernate.Engine;
using NHibernate.Id;
using NHibernate.Mapping.ByCode;
using NHibernate.Persister.Entity;
using NHibernate.SqlCommand;
using NHibernate.SqlTypes;

namespace Ixtevo.Objectif.Components.EntityComponent.Mapping
{
    /// <summary>
    /// Assigns ids at save time from one counter for all mapped tables of a session factory, so that
    /// an id names one entity whatever its type. The counter starts after the highest id in the database.
    /// </summary>
    public class GlobalIncrementGenerator : IIdentifierGenerator
    {
        /// <summary>
        /// The weak table does not keep the factory alive, so its counter goes away when the
        /// factory is collected.
        /// </summary>
        private static readonly ConditionalWeakTable<ISessionFactoryImplementor, Counter> Counters = new ConditionalWeakTable<ISessionFactoryImplementor, Counter>();

        public object Generate(ISessionImplementor session, object obj)
        {
            Counter counter = Counters.GetValue(session.Factory, factory => new Counter());
            // Sessions of one factory share the counter; the lock stops them from seeding twice or
            // returning the same id.
            lock (counter)
            {
                if (!counter.IsInitialized)
                {
                    // Seeding runs once, through the session of the first caller.
                    counter.Last = ReadHighestId(session);
                    counter.IsInitialized = true;
                }

                // If the highest stored id is 41, the first call returns 42 and the next returns
                // 43.
                counter.Last++;
                return counter.Last;
            }
        }

        public Task<object> GenerateAsync(ISessionImplementor session, object obj, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // The work is synchronous, so the task is already completed when it is returned.
            return Task.FromResult(Generate(session, obj));
        }

        private static long ReadHighestId(ISessionImplementor session)
        {
            long highest = 0;
            IEnumerable<AbstractEntityPersister> roots = session.Factory.GetAllClassMetadata().Values
                .OfType<AbstractEntityPersister>()
                .Where(persister => !persister.IsInherited && persister.IdentifierGenerator is GlobalIncrementGenerator);
            foreach (AbstractEntityPersister root in roots)
            {
                SqlString sql = new SqlString("select max(" + root.IdentifierColumnNames[0] + ") from " + root.TableName);
                DbCommand command = session.Batcher.PrepareCommand(CommandType.Text, sql, SqlTypeFactory.NoTypes);
                DbDataReader reader = null;
                try
                {
                    reader = session.Batcher.ExecuteReader(command);
                    // An empty table returns NULL, which is skipped; if every table is empty, the
                    // first id is 1.
                    if (reader.Read() && !reader.IsDBNull(0))
                    {
                        highest = Math.Max(highest, Convert.ToInt64(reader.GetValue(0)));
                    }
                }
                finally
                {
                    // Runs even when the query fails.
                    session.Batcher.CloseCommand(command, reader);
                }
            }

            return highest;
        }

        private class Counter
        {
            public bool IsInitialized;

            public long Last;
        }
    }

    /// <summary>
    /// Names <see cref="GlobalIncrementGenerator"/> in a mapping by code.
    /// </summary>
    public class GlobalIncrementGeneratorDef : IGeneratorDef
    {
        public string Class => typeof(GlobalIncrementGenerator).AssemblyQualifiedName;

        public object Params => null;

        public Type DefaultReturnType => typeof(long);

        public bool SupportedAsCollectionElementId => true;
    }
}
