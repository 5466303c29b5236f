/*
 * Checks the NHibernate mapping of the entities on a fresh TestDatabase. The first test walks
 * every entity persister of the session factory and passes each to SaveAndLoad. SaveAndLoad fills
 * an instance with SampleValue values, saved reference targets and one collection element made by
 * SampleValue or NewReferencedEntity, commits it, reloads it in a second session and compares each
 * property by value or by identifier. Failures are collected per entity, so a single run lists
 * every broken mapping. The second test checks that ids come from one counter shared by all tables
 * and that a new EntityDatabase on the same database continues after the highest stored id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EntitiesExportImportTests.Support;
using Example;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Persister.Collection;
using NHibernate.Persister.Entity;
using NHibernate.Type;
using Xunit;
using ActivityCost = Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityCost;
using ElementAccess = Ixtevo.Objectif.Components.EntityComponent.Entities.ElementAccess;
using Project = Ixtevo.Objectif.Components.EntityComponent.Entities.Project;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The mapping of the entities: every entity type saves and loads with its values, references and collections.
    /// </summary>
    public class EntityMappingTests
    {
        /// <summary>
        /// A fixed base time. SampleValue adds the property index in minutes, so each DateTime
        /// property gets its own value.
        /// </summary>
        private static readonly DateTime SampleTime = new DateTime(2021, 3, 4, 5, 6, 7);

        [Fact]
        public void EveryEntityTypeSavesAndLoadsWithItsValuesReferencesAndCollections()
        {
            EntityDatabase database = new TestDatabase().Database;
            var failures = new List<string>();
            // Only metadata that is an AbstractEntityPersister is tested; OfType drops anything
            // else.
            foreach (AbstractEntityPersister persister in database.SessionFactory.GetAllClassMetadata().Values.OfType<AbstractEntityPersister>())
            {
                try
                {
                    SaveAndLoad(database, persister);
                }
                catch (Exception exception)
                {
                    // The innermost exception's message is kept, prefixed with the entity name,
                    // and the loop goes on with the next persister.
                    failures.Add(persister.EntityName + ": " + exception.GetBaseException().Message);
                }
            }

            // The assertion message lists every failing entity, one per line.
            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }

        [Fact]
        public void IdsComeFromOneCounterOverAllTablesThatContinuesAfterTheHighestStoredId()
        {
            EntityDatabase database = new TestDatabase().Database;
            long[] ids = SaveEach(database, new Project(), new ActivityCost(), new ElementAccess());
            // Three different entity types get consecutive ids. For example, if the Project gets
            // 1000, the ActivityCost must get 1001 and the ElementAccess 1002, which shows that
            // the counter is shared across tables.
            Assert.Equal(new[] { ids[0] + 1, ids[0] + 2 }, ids.Skip(1));

            // A new session factory (the server restarted) on the same database.
            try
            {
                using (var restarted = new EntityDatabase(database.ConnectionString))
                {
                    // The first ids of the new factory are ids[2] + 1 and ids[2] + 2, so the
                    // counter resumes after the highest stored id instead of starting again.
                    Assert.Equal(new[] { ids[2] + 1, ids[2] + 2 }, SaveEach(restarted, new ActivityCost(), new Project()));
                }
            }
            finally
            {
                // Registers the first database's session factory with EntityService again, whether
                // or not the assertions passed.
                EntityService.RegisterSessionFactory(database.SessionFactory);
            }
        }

        private static long[] SaveEach(EntityDatabase database, params object[] entities)
        {
            // Saves the entities in the given order in one session without a transaction. The ids
            // are cast to long, and Flush writes the rows before the session closes.
            using (ISession session = database.SessionFactory.OpenSession())
            {
                long[] ids = entities.Select(entity => (long)session.Save(entity)).ToArray();
                session.Flush();
                return ids;
            }
        }

        /// <summary>
        /// Saves an entity with a value in every column, every reference set and one element in every collection,
        /// then loads it in a new session and compares.
        /// </summary>
        private static void SaveAndLoad(EntityDatabase database, AbstractEntityPersister persister)
        {
            // The implementor interface gives access to the collection and entity persisters by
            // role and by name.
            var factory = (NHibernate.Engine.ISessionFactoryImplementor)database.SessionFactory;
            // Maps each property name to the value set on it. A value that the session tracks as
            // an entity is later replaced by its identifier.
            var expected = new Dictionary<string, object>();
            object id;
            using (ISession session = database.SessionFactory.OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                object entity = Activator.CreateInstance(persister.MappedClass);
                var children = new List<object>();
                for (int i = 0; i < persister.PropertyNames.Length; i++)
                {
                    string name = persister.PropertyNames[i];
                    IType type = persister.PropertyTypes[i];
                    // The version property, EntityTypeName and HierarchicalOwnerId get no sample
                    // value and are not compared.
                    if (i == persister.VersionProperty || name == "EntityTypeName" || name == "HierarchicalOwnerId")
                    {
                        continue;
                    }

                    if (type is CollectionType collectionType)
                    {
                        // A collection gets one element: a new entity from NewReferencedEntity, or
                        // a SampleValue for plain values. The element is expected to come back
                        // after the reload.
                        var collection = (IQueryableCollection)factory.GetCollectionPersister(collectionType.Role);
                        object element = collection.ElementType.IsEntityType
                            ? NewReferencedEntity(session, factory, collection, entity)
                            : SampleValue(collection.ElementType.ReturnedClass, i);
                        ((IList)persister.GetPropertyValue(entity, name)).Add(element);
                        // Children are saved only after the owner, in the SaveOrUpdate loop below.
                        children.Add(element);
                        expected[name] = element;
                    }
                    else if (type is OneToOneType oneToOne)
                    {
                        // A one-to-one gets a new child whose unique-key property points back to
                        // the entity. Its expected value is read only after the save, in the loop
                        // below.
                        var childPersister = (AbstractEntityPersister)factory.GetEntityPersister(oneToOne.GetAssociatedEntityName());
                        object child = Activator.CreateInstance(childPersister.MappedClass);
                        childPersister.SetPropertyValue(child, oneToOne.RHSUniqueKeyPropertyName, entity);
                        persister.SetPropertyValue(entity, name, child);
                        children.Add(child);
                    }
                    else if (type is ManyToOneType manyToOne)
                    {
                        // A many-to-one gets a new target of the associated type, saved at once in
                        // the same session, so it has an identifier before the owner is saved.
                        object target = Activator.CreateInstance(factory.GetEntityPersister(manyToOne.GetAssociatedEntityName()).MappedClass);
                        session.Save(target);
                        persister.SetPropertyValue(entity, name, target);
                        expected[name] = target;
                    }
                    else
                    {
                        // Every other property gets a sample keyed by its index, so two string
                        // properties at indexes 3 and 7 get "value3" and "value7".
                        object value = SampleValue(type.ReturnedClass, i);
                        persister.SetPropertyValue(entity, name, value);
                        expected[name] = value;
                    }
                }

                // The owner is saved first. The children follow, so an element that refers back to
                // the owner finds it already persistent.
                id = session.Save(entity);
                children.ForEach(session.SaveOrUpdate);
                foreach (string name in persister.PropertyNames.Where((name, i) => persister.PropertyTypes[i] is OneToOneType))
                {
                    expected[name] = persister.GetPropertyValue(entity, name);
                }

                // ToList takes a copy of the keys, because the loop changes the dictionary while
                // going through them.
                foreach (string name in expected.Keys.Where(name => session.Contains(expected[name])).ToList())
                {
                    expected[name] = session.GetIdentifier(expected[name]);
                }

                transaction.Commit();
            }

            using (ISession session = database.SessionFactory.OpenSession())
            {
                // A new session loads the row from the database instead of returning the instance
                // cached by the first session.
                object loaded = session.Get(persister.EntityName, id);
                Assert.NotNull(loaded);
                // The exact mapped class is required, not a subclass or a proxy type.
                Assert.Equal(persister.MappedClass, loaded.GetType());
                foreach (KeyValuePair<string, object> property in expected)
                {
                    object value = persister.GetPropertyValue(loaded, property.Key);
                    // Strings and byte arrays are IEnumerable but are compared as single values.
                    // For a real collection, FirstOrDefault picks the item equal to the expected
                    // value, comparing entities by identifier, and yields null when none matches,
                    // so the assertion fails.
                    if (value is IEnumerable values && !(value is string) && !(value is byte[]))
                    {
                        // Collections over one reference (OwnedElements, Projects, ...) also hold the other's element.
                        value = values.Cast<object>().Select(item => session.Contains(item) ? session.GetIdentifier(item) : item).FirstOrDefault(item => Equals(item, property.Value));
                    }
                    else if (value != null && session.Contains(value))
                    {
                        value = session.GetIdentifier(value);
                    }

                    // Byte arrays are compared by content, because Equals compares arrays by
                    // reference.
                    Assert.True(Equals(property.Value, value) || (value is byte[] bytes && bytes.SequenceEqual((byte[])property.Value)),
                        property.Key + ": expected " + property.Value + ", loaded " + value);
                }
            }
        }

        /// <summary>
        /// A new element of the collection; an inverse collection's element refers back to the owner, any other is saved.
        /// </summary>
        private static object NewReferencedEntity(ISession session, NHibernate.Engine.ISessionFactoryImplementor factory, IQueryableCollection collection, object owner)
        {
            var elementPersister = (AbstractEntityPersister)collection.ElementPersister;
            object element = Activator.CreateInstance(elementPersister.MappedClass);
            // The element of a non-inverse collection is saved on its own here, and the owner's
            // side writes the link.
            if (!collection.IsInverse)
            {
                session.Save(element);
                return element;
            }

            // Saved with the owner.
            string backReference = elementPersister.PropertyNames
                .Single(name => elementPersister.PropertyTypes[Array.IndexOf(elementPersister.PropertyNames, name)] is ManyToOneType
                    && elementPersister.GetPropertyColumnNames(name).SequenceEqual(collection.KeyColumnNames));
            elementPersister.SetPropertyValue(element, backReference, owner);
            return element;
        }

        /// <summary>A value of the type that differs from its default and, for numbers and text, from property to property.</summary>
        private static object SampleValue(Type type, int index)
        {
            // Nullable types are unwrapped, so int? gets the same sample as int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string))
            {
                return "value" + index;
            }

            if (type.IsEnum)
            {
                Array values = Enum.GetValues(type);
                // Takes the last member of the enum. For an enum with members A, B and C, this
                // gives C.
                return values.GetValue(values.Length - 1);
            }

            if (type == typeof(bool))
            {
                return true;
            }

            if (type == typeof(Guid))
            {
                return Guid.NewGuid();
            }

            if (type == typeof(DateTime))
            {
                return SampleTime.AddMinutes(index);
            }

            if (type == typeof(byte[]))
            {
                // The third byte is the index cast to byte, so it wraps for indexes above 255.
                return new byte[] { 1, 2, (byte)index };
            }

            // Any other type gets index + 1 converted to that type. Index 0 gives 1 rather than 0,
            // and index 4 as decimal gives 5m. A type that Convert.ChangeType cannot produce
            // throws, and the failure is recorded for that entity.
            return Convert.ChangeType(index + 1, type);
        }
    }
}
