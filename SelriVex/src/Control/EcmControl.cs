using SelriVex.Context;
using SelriVex.DAO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
    /// <summary>
    /// Base of every stored control: wraps one DAO row of the context's database. [SOAP] list
    /// properties are the children, the [SOAPParent] property is the link to the owning row.
    /// Two controls are equal when they are of the same type and have the same Id, so separately
    /// loaded rows compare equal.
    /// </summary>
    public abstract class EcmControl<TDao, TSelf> : SOAPObject, IEcmControl
        where TDao : EcmDao
        where TSelf : EcmControl<TDao, TSelf>
    {
        protected EcmControl(EcmContext context, TDao dao) : base(context)
        {
            DAO = dao;
        }

        protected TDao DAO { get; }

        protected IDatabase Database => Context.Database;

        public virtual long Id { get => DAO.id; set => DAO.id = value; }

        #region Children

        /// <summary>
        /// The [SOAP] list properties whose items are controls, i.e. the children of this row.
        /// </summary>
        private IEnumerable<IList> ChildLists()
        {
            foreach (var prop in GetType().GetProperties())
            {
                if (prop.GetCustomAttribute<SOAP>(true) == null || !typeof(IList).IsAssignableFrom(prop.PropertyType)) continue;
                var itemType = prop.PropertyType.IsGenericType ? prop.PropertyType.GetGenericArguments()[0] : null;
                if (itemType == null || !typeof(IEcmControl).IsAssignableFrom(itemType)) continue;
                if (prop.GetValue(this) is IList list) yield return list;
            }
        }

        /// <summary>
        /// The property marked [SOAPParent] on a control type, or null.
        /// </summary>
        private static PropertyInfo ParentProperty(Type type)
        {
            return type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<SOAPParent>(true) != null);
        }

        public long Insert()
        {
            Database.Insert(DAO);
            InsertChildren();
            InvalidateCaches();
            return DAO.id;
        }

        /// <summary>
        /// Inserts every child of the [SOAP] lists with its [SOAPParent] link set to this row.
        /// </summary>
        public void InsertChildren()
        {
            foreach (var list in ChildLists().ToList())
            {
                foreach (IEcmControl child in list.Cast<IEcmControl>().ToList())
                {
                    ParentProperty(child.GetType())?.SetValue(child, Id);
                    child.Insert();
                }
            }
        }

        public void Update()
        {
            Database.Update(DAO);
        }

        public void Delete(bool deleteChildren = true)
        {
            if (deleteChildren)
            {
                foreach (var list in ChildLists().ToList())
                {
                    foreach (IEcmControl child in list.Cast<IEcmControl>().ToList())
                    {
                        child.Delete(true);
                    }
                }
            }
            OnDelete(deleteChildren);
            Database.Delete(DAO);
            InvalidateCaches();
        }

        /// <summary>
        /// Called by Delete before the row is removed.
        /// </summary>
        public virtual void OnDelete(bool deleteChildren)
        {
        }

        /// <summary>
        /// Resets every [CACHE] field, so lazily loaded values are read again.
        /// </summary>
        public void InvalidateCaches()
        {
            for (var type = GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.GetCustomAttribute<CACHE>() != null)
                    {
                        f.SetValue(this, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    }
                }
            }
        }

        #endregion

        #region Queries

        private static TSelf Wrap(EcmContext ctx, TDao dao)
        {
            return dao == null ? null : (TSelf)Activator.CreateInstance(typeof(TSelf), ctx, dao);
        }

        private static List<TSelf> Wrap(EcmContext ctx, IEnumerable<TDao> daos)
        {
            return daos.Select(d => Wrap(ctx, d)).ToList();
        }

        public static TSelf QueryById(EcmContext ctx, long id)
        {
            return Wrap(ctx, ctx.Database.QueryById<TDao>(id));
        }

        public static TSelf QueryByRemoteId(EcmContext ctx, long remoteId)
        {
            return QuerySingleBy(ctx, "remoteId", remoteId);
        }

        public static TSelf QueryByName(EcmContext ctx, string name)
        {
            return QuerySingleBy(ctx, "name", name);
        }

        /// <summary>
        /// The children of a parent row: the column is the one behind the [SOAPParent] property.
        /// A type without one has no stored parent link and so no children.
        /// </summary>
        public static List<TSelf> QueryByParent(EcmContext ctx, long parentId, string orderBy = null)
        {
            var parent = ParentProperty(typeof(TSelf));
            if (parent == null) return new List<TSelf>();
            return QueryBy(ctx, parent.Name, parentId, orderBy);
        }

        public static List<TSelf> QueryBy(EcmContext ctx, string field, object value, string orderBy = null)
        {
            return Wrap(ctx, ctx.Database.QueryBy<TDao>(field, value, orderBy));
        }

        public static List<TSelf> QueryBy(EcmContext ctx, string[] fields, params object[] values)
        {
            return Wrap(ctx, ctx.Database.QueryBy<TDao>(fields, values));
        }

        public static TSelf QuerySingleBy(EcmContext ctx, string field, object value)
        {
            return Wrap(ctx, ctx.Database.QueryBy<TDao>(field, value).FirstOrDefault());
        }

        public static TSelf QuerySingleBy(EcmContext ctx, string[] fields, params object[] values)
        {
            return Wrap(ctx, ctx.Database.QueryBy<TDao>(fields, values).FirstOrDefault());
        }

        public static List<TSelf> QueryAll(EcmContext ctx, string orderBy = null)
        {
            return Wrap(ctx, ctx.Database.QueryAll<TDao>(orderBy));
        }

        public static List<TSelf> QueryByIsNull(EcmContext ctx, string field)
        {
            return QueryBy(ctx, field, null);
        }

        public static void DeleteAll(IDatabase database)
        {
            database.DeleteAll<TDao>();
        }

        #endregion

        #region Equality

        public override bool Equals(object obj)
        {
            // Rows not stored yet (Id 0) are only equal to themselves.
            if (Id == 0) return ReferenceEquals(this, obj);
            return obj is TSelf other && other.GetType() == GetType() && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id == 0 ? base.GetHashCode() : HashCode.Combine(GetType(), Id);
        }

        public static bool operator ==(EcmControl<TDao, TSelf> a, EcmControl<TDao, TSelf> b)
        {
            return a is null ? b is null : a.Equals(b);
        }

        public static bool operator !=(EcmControl<TDao, TSelf> a, EcmControl<TDao, TSelf> b)
        {
            return !(a == b);
        }

        #endregion
    }
}
