using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate.Cfg;
using NHibernate.Cfg.MappingSchema;
using NHibernate.Dialect;
using NHibernate.Event;
using NHibernate.Mapping.ByCode;

namespace Ixtevo.Objectif.Components.EntityComponent.Mapping
{
    /// <summary>
    /// The NHibernate mapping of the entities and their revisions, by convention:
    /// <list type="bullet">
    /// <item>every class of the Entities and EntityRevisions namespaces with a settable Id is an entity;</item>
    /// <item>table = class name, key column = &lt;Table&gt;ID, ids from <see cref="GlobalIncrementGenerator"/>;</item>
    /// <item>a class whose base class is an entity is a subclass: its row in the root's table is told by the
    /// discriminator column EntityTypeName (the class name), its own columns are in its own table keyed by the root's
    /// key column (IElementID), read by a separate select (a join of all subclass tables would exceed SQLite's limit
    /// of 64 tables in a join: IElement has over a hundred subclasses);</item>
    /// <item>a property with a setter and a simple type is a column of its own name; Version (int) is the NHibernate version;</item>
    /// <item>a property of an entity type is a many-to-one in column &lt;Property&gt;ID, except the single children
    /// listed in <see cref="OneToOneChildren"/>, whose row refers to the parent (one-to-one by that reference);</item>
    /// <item>a collection of entities whose element type refers back to the declaring class is the inverse of that
    /// reference and cascades; any other collection of entities is a many-to-many in table &lt;Class&gt;&lt;Property&gt;
    /// with columns &lt;Class&gt;ID and &lt;ElementType&gt;ID;</item>
    /// <item>names that are keywords of the dialect are quoted;</item>
    /// <item>classes are not lazy (no proxies), so type tests on loaded references hold.</item>
    /// </list>
    /// </summary>
    public static class EntityMapping
    {
        private const string EntitiesNamespace = "Ixtevo.Objectif.Components.EntityComponent.Entities";
        private const string RevisionsNamespace = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions";
        private const string DiscriminatorColumn = "EntityTypeName";

        /// <summary>
        /// Back references that the conventions can't tell, by "Class.CollectionProperty": the property of the
        /// element type that refers back to the collection's owner.
        /// </summary>
        private static readonly IDictionary<string, string> ExplicitBackReferences = new Dictionary<string, string>
        {
            { "DatabaseUser.GrantedEmployeeDataAuthorizations", "AuthorizedDatabaseUser" },
            { "FunctionalScope.IncludedFunctionalScopes", "IncludingFunctionalScope" },
            { "IStereoType.ParentElementStereoTypeAggregations", "ChildElementStereoType" },
            { "IStereoType.RshipSourceStereoTypes", "RshipSourceStereoType" },
            { "IStereoType.RshipTargetStereoTypes", "RshipTargetStereotype" },
            { "ViewType.ChildViewTypeCompositions", "ParentViewType" },
            { "ViewType.ExtendedViewTypes", "ExtendingViewType" }
        };

        /// <summary>
        /// Inverse collections that only look up the entities referring to the owner; they don't cascade.
        /// </summary>
        private static readonly ISet<string> LookupCollections = new HashSet<string>
        {
            "DatabaseUser.OrganizationUsers",
            "User.ProjectUsers",
            "IStereoType.RshipSourceStereoTypes",
            "IStereoType.RshipTargetStereoTypes"
        };

        /// <summary>
        /// Single children whose row holds the reference to the parent, by "Class.Property": that reference.
        /// Both sides refer to each other, so a convention can't tell which one is stored.
        /// </summary>
        private static readonly IDictionary<string, string> OneToOneChildren = new Dictionary<string, string>
        {
            { "AccessToken.ElementHierarchyAccess", "AccessToken" },
            { "DatabaseUser.EmployeePresence", "DatabaseUser" },
            { "DatabaseUser.LoginAttemptHistory", "DatabaseUser" },
            { "DatabaseUser.Newsfeed", "DatabaseUser" },
            { "IElement.Code", "Element" },
            { "IElement.ElementPosition", "Element" },
            { "IElement.ElementRank", "Element" },
            { "IPropertyType.DefaultValue", "PropertyTypeWhereIAmDefault" },
            { "IStereoType.DescriptionTemplate", "StereoType" },
            { "Organization.OrganizationConfiguration", "Organization" },
            { "ProductionSnapshot.ProductionSnapshotBinary", "ProductionSnapshot" },
            { "Project.ProjectConfiguration", "Project" },
            { "ProjectUser.ElementAccessHistory", "ProjectUser" },
            { "ProjectUser.ProjectUserAccessRights", "ProjectUser" },
            { "User.UserAccessRights", "User" }
        };

        /// <summary>
        /// Adds the mapping of all entities and the listener that keeps the element hierarchy columns to the
        /// configuration. References load by separate selects (no outer-join fetching): the classes are not lazy,
        /// and joining all their references would exceed the database's join limit.
        /// </summary>
        public static void Configure(Configuration configuration)
        {
            configuration.SetProperty(NHibernate.Cfg.Environment.MaxFetchDepth, "0");
            configuration.AddMapping(CreateMapping(Dialect.GetDialect(configuration.Properties)));
            ElementHierarchyListener listener = new ElementHierarchyListener();
            configuration.AppendListeners(ListenerType.PreInsert, new IPreInsertEventListener[] { listener });
            configuration.AppendListeners(ListenerType.PreUpdate, new IPreUpdateEventListener[] { listener });
        }

        /// <summary>
        /// The entity and revision classes that are mapped.
        /// </summary>
        private static IList<Type> GetEntityTypes()
        {
            return typeof(IElement).Assembly.GetTypes()
                .Where(type => type.IsClass && !type.IsGenericTypeDefinition && !type.IsNested && !(type.IsAbstract && type.IsSealed))
                .Where(type => type.Namespace == EntitiesNamespace || type.Namespace == RevisionsNamespace)
                .Where(type => type.GetProperty("Id", BindingFlags.Public | BindingFlags.Instance)?.SetMethod != null)
                .OrderBy(type => type.FullName, StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// Compiles the mapping of all entity and revision classes; names that are keywords of the dialect are quoted.
        /// </summary>
        private static HbmMapping CreateMapping(Dialect dialect)
        {
            IList<Type> entityTypes = GetEntityTypes();
            HashSet<Type> entities = new HashSet<Type>(entityTypes);
            Func<string, string> name = identifier => dialect.IsKeyword(identifier) ? "`" + identifier + "`" : identifier;
            ConventionModelMapper mapper = new ConventionModelMapper();

            mapper.IsEntity((type, declared) => entities.Contains(type));
            mapper.IsRootEntity((type, declared) => entities.Contains(type) && !entities.Contains(type.BaseType));
            mapper.IsTablePerClass((type, declared) => false);
            mapper.IsTablePerClassHierarchy((type, declared) => entities.Contains(type) && (entities.Contains(type.BaseType) || HasSubclasses(type, entities)));
            mapper.IsTablePerConcreteClass((type, declared) => false);
            mapper.IsComponent((type, declared) => false);
            mapper.IsPersistentId((member, declared) => member.Name == "Id");
            mapper.IsVersion((member, declared) => member.Name == "Version" && GetPropertyType(member) == typeof(int));
            mapper.IsPersistentProperty((member, declared) => IsPersistent(member, entities));
            mapper.IsProperty((member, declared) => IsSimpleType(GetPropertyType(member)));
            mapper.IsOneToOne((member, declared) => OneToOneChildren.ContainsKey(GetKey(member)));
            mapper.IsManyToOne((member, declared) => IsEntityType(GetPropertyType(member), entities) && !OneToOneChildren.ContainsKey(GetKey(member)));
            mapper.IsAny((member, declared) => false);
            mapper.IsOneToMany((member, declared) => IsEntityCollection(member, entities) && IsOneToMany(member, entities));
            mapper.IsManyToMany((member, declared) => IsEntityCollection(member, entities) && !IsOneToMany(member, entities));
            mapper.IsSet((member, declared) => false);
            mapper.IsBag((member, declared) => GetElementType(GetPropertyType(member)) != null);
            mapper.IsList((member, declared) => false);
            mapper.IsIdBag((member, declared) => false);
            mapper.IsArray((member, declared) => false);
            mapper.IsDictionary((member, declared) => false);

            mapper.BeforeMapClass += (inspector, type, map) =>
            {
                map.Table(name(type.Name));
                map.Lazy(false);
                map.Id(id =>
                {
                    id.Column(name(type.Name + "ID"));
                    id.Generator(new GlobalIncrementGeneratorDef());
                });
                if (HasSubclasses(type, entities))
                {
                    map.Discriminator(discriminator => discriminator.Column(DiscriminatorColumn));
                    map.DiscriminatorValue(type.Name);
                }

                PropertyInfo version = type.GetProperty("Version", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (version != null && version.PropertyType == typeof(int) && version.SetMethod != null)
                {
                    map.Version(version, versionMap => versionMap.Column(name(version.Name)));
                }
            };
            mapper.BeforeMapSubclass += (inspector, type, map) =>
            {
                map.DiscriminatorValue(type.Name);
                map.Lazy(false);
            };
            mapper.BeforeMapProperty += (inspector, member, map) =>
            {
                map.Column(name(member.LocalMember.Name));
                if (member.LocalMember.Name == DiscriminatorColumn && HasSubclasses(member.LocalMember.DeclaringType, entities))
                {
                    // The discriminator column (IElement.EntityTypeName); NHibernate writes it.
                    map.Insert(false);
                    map.Update(false);
                }
            };
            mapper.BeforeMapManyToOne += (inspector, member, map) => map.Column(name(member.LocalMember.Name + "ID"));
            mapper.BeforeMapOneToOne += (inspector, member, map) =>
            {
                Type childType = GetPropertyType(member.LocalMember);
                map.PropertyReference(childType.GetProperty(OneToOneChildren[GetKey(member.LocalMember)]));
                map.Cascade(Cascade.All);
            };
            mapper.BeforeMapBag += (inspector, member, map) => MapCollection(member, entities, name, map);
            mapper.BeforeMapManyToMany += (inspector, member, map) => MapManyToManyElement(member, entities, name, map);

            HbmMapping mapping = mapper.CompileMappingFor(entityTypes);
            MoveSubclassColumnsToOwnTables(mapping, entities, name);
            return mapping;
        }

        /// <summary>
        /// Puts the columns of every subclass into a table of its own, joined on the root's key column and read by
        /// a separate select only for rows of that subclass.
        /// </summary>
        private static void MoveSubclassColumnsToOwnTables(HbmMapping mapping, HashSet<Type> entities, Func<string, string> name)
        {
            foreach (HbmSubclass subclass in mapping.Items.OfType<HbmSubclass>())
            {
                Type type = entities.Single(entity => entity.FullName == subclass.name || entity.AssemblyQualifiedName == subclass.name);
                object[] columns = (subclass.Items ?? new object[0]).Where(item => item is HbmProperty || item is HbmManyToOne).ToArray();
                if (columns.Length == 0)
                {
                    continue;
                }

                subclass.Items = subclass.Items.Except(columns).ToArray();
                subclass.join = new[]
                {
                    new HbmJoin
                    {
                        table = name(type.Name),
                        key = new HbmKey { column1 = name(GetRootEntity(type, entities).Name + "ID") },
                        fetch = HbmJoinFetch.Select,
                        Items = columns
                    }
                };
            }
        }

        private static void MapCollection(PropertyPath member, HashSet<Type> entities, Func<string, string> name, ICollectionPropertiesMapper map)
        {
            Type declaringType = member.LocalMember.DeclaringType;
            PropertyInfo backReference = FindBackReference(member.LocalMember, entities);
            if (backReference == null)
            {
                map.Table(name(declaringType.Name + member.LocalMember.Name));
                map.Key(key => key.Column(name(declaringType.Name + "ID")));
                return;
            }

            // The children's reference to the parent: the collection is its inverse. When the reference lives in a
            // subclass's own table (not in the table that the element class is read from), that table serves as the
            // link table of a many-to-many, since a one-to-many key must be in the element's table.
            map.Inverse(true);
            if (!LookupCollections.Contains(GetKey(member.LocalMember)))
            {
                map.Cascade(Cascade.All);
            }

            if (!IsOneToMany(member.LocalMember, entities))
            {
                map.Table(name(backReference.DeclaringType.Name));
                map.Key(key =>
                {
                    key.Column(name(backReference.Name + "ID"));
                    key.ForeignKey("none");
                });
                return;
            }

            map.Key(key => key.Column(name(backReference.Name + "ID")));
        }

        private static void MapManyToManyElement(PropertyPath member, HashSet<Type> entities, Func<string, string> name, IManyToManyMapper map)
        {
            Type declaringType = member.LocalMember.DeclaringType;
            Type elementType = GetElementType(GetPropertyType(member.LocalMember));
            if (FindBackReference(member.LocalMember, entities) != null)
            {
                map.Column(name(GetRootEntity(elementType, entities).Name + "ID"));
                map.ForeignKey("none");
                return;
            }

            map.Column(name(elementType == declaringType ? member.LocalMember.Name + "ID" : elementType.Name + "ID"));
        }

        private static bool IsOneToMany(MemberInfo collection, HashSet<Type> entities)
        {
            PropertyInfo backReference = FindBackReference(collection, entities);
            return backReference != null && !entities.Contains(backReference.DeclaringType.BaseType);
        }

        /// <summary>
        /// The many-to-one of the collection's element type (or its base classes) that can hold the
        /// collection's owner: the explicit entry, else the only one, else the one left by these rules
        /// in turn: named like the owner class (also without a leading I), typed as the owner class,
        /// named Owner or Parent.
        /// </summary>
        private static PropertyInfo FindBackReference(MemberInfo collection, HashSet<Type> entities)
        {
            Type owner = collection.DeclaringType;
            Type elementType = GetElementType(GetPropertyType(collection));
            IList<PropertyInfo> candidates = elementType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => IsPersistent(property, entities) && IsEntityType(property.PropertyType, entities))
                .Where(property => property.PropertyType.IsAssignableFrom(owner) && !OneToOneChildren.ContainsKey(GetKey(property)))
                .ToList();

            if (ExplicitBackReferences.TryGetValue(GetKey(collection), out string explicitName))
            {
                return candidates.Single(property => property.Name == explicitName);
            }

            if (candidates.Count <= 1)
            {
                return candidates.FirstOrDefault();
            }

            string ownerName = owner.Name.Length > 1 && owner.Name[0] == 'I' && char.IsUpper(owner.Name[1]) ? owner.Name.Substring(1) : owner.Name;
            IEnumerable<Func<PropertyInfo, bool>> rules = new Func<PropertyInfo, bool>[]
            {
                property => property.Name == owner.Name || property.Name == ownerName,
                property => property.PropertyType == owner,
                property => property.Name == "Owner" || property.Name == "Parent"
            };
            foreach (Func<PropertyInfo, bool> rule in rules)
            {
                IList<PropertyInfo> preferred = candidates.Where(rule).ToList();
                if (preferred.Count == 1)
                {
                    return preferred[0];
                }

                if (preferred.Count > 1)
                {
                    candidates = preferred;
                }
            }

            throw new InvalidOperationException("The back reference of collection " + GetKey(collection) + " is ambiguous: "
                + string.Join(", ", candidates.Select(property => property.Name)) + ". Add an explicit entry.");
        }

        private static bool IsPersistent(MemberInfo member, HashSet<Type> entities)
        {
            PropertyInfo property = member as PropertyInfo;
            if (property == null || property.GetIndexParameters().Length > 0 || property.GetMethod == null || property.SetMethod == null)
            {
                return false;
            }

            if (property.GetMethod.IsStatic || property.GetMethod.GetBaseDefinition().DeclaringType != property.DeclaringType)
            {
                return false;
            }

            Type type = property.PropertyType;
            return IsSimpleType(type) || IsEntityType(type, entities) || IsEntityType(GetElementType(type), entities);
        }

        private static bool IsEntityCollection(MemberInfo member, HashSet<Type> entities)
        {
            return IsEntityType(GetElementType(GetPropertyType(member)), entities);
        }

        private static bool IsEntityType(Type type, HashSet<Type> entities)
        {
            return type != null && entities.Contains(type);
        }

        private static bool IsSimpleType(Type type)
        {
            if (type == null)
            {
                return false;
            }

            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(byte[]);
        }

        private static Type GetElementType(Type type)
        {
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>) ? type.GetGenericArguments()[0] : null;
        }

        private static Type GetPropertyType(MemberInfo member)
        {
            return (member as PropertyInfo)?.PropertyType;
        }

        private static string GetKey(MemberInfo member)
        {
            return member.DeclaringType.Name + "." + member.Name;
        }

        private static bool HasSubclasses(Type type, HashSet<Type> entities)
        {
            return entities.Any(entity => entity.BaseType == type);
        }

        private static Type GetRootEntity(Type type, HashSet<Type> entities)
        {
            while (entities.Contains(type.BaseType))
            {
                type = type.BaseType;
            }

            return type;
        }
    }
}
