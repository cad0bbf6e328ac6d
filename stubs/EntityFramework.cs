// Stand-in for the part of Entity Framework's DbContext API that HomeController calls (see PLATFORM.md): rows live
// in an SQLite file, through Mono.Data.Sqlite; a table is named after its entity class, its key is the [Key] property.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Mono.Data.Sqlite;

namespace System.Data
{
    public enum EntityState { Added, Deleted, Modified }
}

namespace System.Data.Entity
{
    public class DbContext
    {
        readonly string connection;
        readonly List<KeyValuePair<object, EntityState>> changes = new List<KeyValuePair<object, EntityState>>();

        // "name=" and the name of a connection string in Web.config
        public DbContext(string nameOrConnectionString)
        {
            // Entity Framework also accepts a bare name or a full connection string; this stub
            // always cuts the first five characters and looks the rest up in the config file.
            connection = ConfigurationManager.ConnectionStrings[nameOrConnectionString.Substring(5)].ConnectionString;
            foreach (var p in GetType().GetProperties())
                if (p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                    p.SetValue(this, Activator.CreateInstance(p.PropertyType, this), null);
        }

        public DbEntityEntry Entry(object entity) => new DbEntityEntry { context = this, entity = entity };

        /// <summary>
        /// Only entities given to Add, Remove or Entry(...).State are written, without a
        /// transaction or a returned count; Entity Framework also saves changes it detects on
        /// tracked entities and returns the number of entries written.
        /// </summary>
        public void SaveChanges()
        {
            using (var c = Open())
                foreach (var change in changes)
                {
                    var type = change.Key.GetType();
                    var props = type.GetProperties();
                    var names = props.Select(p => p.Name);
                    var cmd = new SqliteCommand(string.Format(
                        change.Value == EntityState.Added ? "INSERT INTO \"{0}\" ({1}) VALUES (@{2})"
                        : change.Value == EntityState.Modified ? "UPDATE \"{0}\" SET ({1}) = (@{2}) WHERE {3} = @{3}"
                        : "DELETE FROM \"{0}\" WHERE {3} = @{3}",
                        type.Name, string.Join(", ", names), string.Join(", @", names), Key(type).Name), c);
                    foreach (var p in props)
                        cmd.Parameters.AddWithValue("@" + p.Name, p.GetValue(change.Key, null) ?? DBNull.Value);
                    cmd.ExecuteNonQuery();
                }
            changes.Clear();
        }

        internal void Change(object entity, EntityState state) => changes.Add(new KeyValuePair<object, EntityState>(entity, state));

        internal SqliteConnection Open()
        {
            var c = new SqliteConnection(connection);
            c.Open();
            return c;
        }

        internal static PropertyInfo Key(Type type) => type.GetProperties().First(p => p.IsDefined(typeof(KeyAttribute), false));
    }

    public class DbEntityEntry
    {
        internal DbContext context;
        internal object entity;

        /// <summary>
        /// Write-only in this stub, and each set queues one more write; Entity Framework's State
        /// can also be read.
        /// </summary>
        public EntityState State { set { context.Change(entity, value); } }
    }

    public class DbSet<T> : IQueryable<T> where T : class, new()
    {
        readonly DbContext context;
        List<T> rows;

        public DbSet(DbContext context) { this.context = context; }

        // read once per context, as Entity Framework keeps one object a row
        List<T> Rows()
        {
            if (rows != null)
                return rows;
            rows = new List<T>();
            using (var c = context.Open())
            using (var r = new SqliteCommand("SELECT * FROM \"" + typeof(T).Name + "\"", c).ExecuteReader())
                while (r.Read())
                {
                    var row = new T();
                    foreach (var p in typeof(T).GetProperties())
                        if (!(r[p.Name] is DBNull))
                            p.SetValue(row, Convert.ChangeType(r[p.Name], p.PropertyType), null);
                    rows.Add(row);
                }
            return rows;
        }

        public T Find(object key)
        {
            var property = DbContext.Key(typeof(T));
            return Rows().FirstOrDefault(row => Equals(property.GetValue(row, null), key));
        }
        public void Add(T entity) => context.Change(entity, EntityState.Added);
        public void Remove(T entity) => context.Change(entity, EntityState.Deleted);
        public Type ElementType => typeof(T);
        public Expression Expression => Rows().AsQueryable().Expression;
        public IQueryProvider Provider => Rows().AsQueryable().Provider;
        public IEnumerator<T> GetEnumerator() => Rows().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
