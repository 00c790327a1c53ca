/*
 * Builds SQLite statement text for the storage tables as plain strings, with every literal inlined
 * through EscapeValue and every column name quoted through EscapeColumn. A Table supplies the
 * table name and its ordered field list, and each builder joins the clauses in SQL order.
 * FilterGroupToSQL turns a filter tree into nested, parenthesised WHERE expressions by recursing
 * into subgroups and handing each single condition to SqlCompare, which picks the operator and
 * converts the value by column type. CreateTableSQL gives each table a STORAGE_ELEMENT_ID text
 * primary key, which the insert, update, delete and lookup builders key on.
 */
using System;
using System.Collections.Generic;
using SelriVex.Control;
using SelriVex.Tools;
using SelriVex.Tools.Logger;

namespace SelriVex.Storage
{
    /// <summary>
    /// Static helpers only: each method returns SQL text or a type mapping, and none of them
    /// executes anything.
    /// </summary>
    public class StorageUtils
    {
        /// <summary>
        /// The element id column comes first, then each field in table.Fields order with its
        /// affinity from DataTypeToSQL. For example, a table STORAGE_X with an INTEGER field A and
        /// a DATE field B gives CREATE TABLE IF NOT EXISTS STORAGE_X ( "STORAGE_ELEMENT_ID" TEXT
        /// PRIMARY KEY, "A" INTEGER, "B" NUMERIC ). Because of IF NOT EXISTS, an existing table is
        /// left as it is, and added fields need AddColumnSQL.
        /// </summary>
        public static string CreateTableSQL(Table table)
        {
            var sql = "CREATE TABLE IF NOT EXISTS " + table.Name;

            sql += " ( "+EscapeColumn("STORAGE_ELEMENT_ID")+" TEXT PRIMARY KEY";

            foreach (var field in table.Fields)
            {
                sql += ", " + EscapeColumn(field.Name);
                sql += " " + DataTypeToSQL(field.FieldType);
            }

            sql += " )";

            return sql;
        }

        /// <summary>
        /// SQLite adds one column per ALTER TABLE statement, so callers issue one of these per
        /// field. SQLite rejects the statement when the column already exists, which
        /// Table.UpdateFields relies on catching.
        /// </summary>
        public static string AddColumnSQL(Table table, Field field)
        {
            return $"ALTER TABLE {table.Name} ADD COLUMN {EscapeColumn(field.Name)} {DataTypeToSQL(field.FieldType)}";
        }

        /// <summary>
        /// The WHERE clause is added only when the filter text is non-empty. With groupFields,
        /// SQLite returns one count row per distinct group, so the caller counts rows instead of
        /// reading a single value (Table.Count does this).
        /// </summary>
        public static string CountSQL(Table table, EcmClientFilterGroup filterGroup = null, List<EcmFieldDefinition> groupFields = null)
        {
            var sql = "SELECT COUNT(*) FROM " + table.Name;

            if (filterGroup != null)
            {
                var filters = FilterGroupToSQL(filterGroup);
                if (filters.Length > 0)
                    sql += " WHERE " + filters;
            }

            if (groupFields != null)
                sql += " GROUP BY " + ToFieldList(groupFields);

            return sql;
        }

        /// <summary>
        /// Reduces field definitions to their names and defers to the string overload.
        /// </summary>
        public static string ToFieldList(List<EcmFieldDefinition> fields, bool ForceElementId = false)
        {
            var columns = new List<string>();

            foreach (var column in fields)
                columns.Add(column.name);

            return ToFieldList(columns, ForceElementId);
        }

        /// <summary>
        /// Joins the escaped names with ", ". When ForceElementId is set and the list lacks
        /// STORAGE_ELEMENT_ID, that id is placed first without quotes. For example, ["A","B"] gives
        /// STORAGE_ELEMENT_ID, "A", "B" with the flag and "A", "B" without it. An empty list
        /// without the flag gives an empty string.
        /// </summary>
        public static string ToFieldList(List<string> columns, bool ForceElementId = false)
        {
            string columnString = "";
            if (!columns.Contains("STORAGE_ELEMENT_ID") & ForceElementId)
                columnString = "STORAGE_ELEMENT_ID";

            foreach (var column in columns)
            {
                // A separator is written only once something precedes it, so the list never starts
                // with a comma.
                if ((columnString.Length > 0))
                    columnString += ", ";
                columnString +=EscapeColumn(column);
            }

            return columnString;
        }

        /// <summary>
        /// Zero or negative values omit the clause. SQLite only accepts OFFSET after LIMIT, so an
        /// offset with count 0 is preceded by "LIMIT -1", which means no limit.
        /// </summary>
        public static string LimitOffsetSQL(string query, long offset = 0, int count = 0)
        {
            // Limit
            if (count > 0)
                query += " LIMIT " + count;
            else if (offset > 0)
                query += " LIMIT -1";
            // Offset
            if (offset > 0)
                query += " OFFSET " + offset;
            // Example: offset 20 with count 10 appends " LIMIT 10 OFFSET 20", offset 20 with count
            // 0 appends " LIMIT -1 OFFSET 20", and both zero return the query unchanged.
            return query;
        }

        /// <summary>
        /// A null or empty column list selects *. Otherwise the listed columns are selected, with
        /// the element id put first whenever it is missing. The clauses follow SQLite's required
        /// order: WHERE, GROUP BY, then the sort text, which is appended as it is with no space
        /// added here.
        /// </summary>
        public static string QueryAllSQL(Table table, EcmClientFilterGroup filterGroup = null, List<string> columns = null, bool grouping = false, EcmClientSort orderBy = null)
        {
            var columnString = "";
            if (columns is null || columns.Count == 0)
            {
                columnString = "*";
            }
            else
            {
                columnString = ToFieldList(columns, true);
            }

            var sql = "SELECT " + columnString + " FROM " + table.Name;

            if (filterGroup != null)
            {
                var filters = FilterGroupToSQL(filterGroup);
                if (filters.Length > 0)
                    sql += " WHERE " + filters;
            }
            
            if (grouping)
            {
                // Groups on the caller's columns without forcing the element id into the GROUP BY
                // list.
                sql += " GROUP BY " + ToFieldList(columns, false);
            }

            if (orderBy != null)
            {
                sql += orderBy.ToSQL();
            }
           
            return sql;
        }

        /// <summary>
        /// LIMIT and OFFSET are wrapped around the finished query because SQLite requires them
        /// after ORDER BY.
        /// </summary>
        public static string QueryAllSQL(Table table, EcmClientFilterGroup filterGroup, List<string> columns, long offset, int count, bool grouping = false, EcmClientSort orderBy = null)
        {
            return LimitOffsetSQL(QueryAllSQL(table, filterGroup, columns, grouping, orderBy), offset, count);
        }

        public static string TableExistsSQL(Table table)
        {
            // sqlite_master lists schema objects. The table name is compared as a quoted string
            // literal, so the count is 0 or 1, and Table.TableExists reads it.
            return $"SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' and name = {EscapeValue(table.Name)}";
        }

        /// <summary>
        /// Each filter is resolved to its field definition by remote id. A filter whose field is
        /// not found is logged and dropped, which leaves the clause less restrictive. Subgroups
        /// recurse, and empty ones are skipped. The parts are joined with the group's type, or AND
        /// when the type is null, and wrapped in parentheses. For example, type OR over two STRING
        /// EQUAL filters gives ("X" = 'a' OR "Y" = 'b').
        /// </summary>
        public static string FilterGroupToSQL(EcmClientFilterGroup filterGroup)
        {
            if (filterGroup == null)
                return string.Empty;

            var context = filterGroup.Context;
            var db = context.Database;

            var sql = "";
            if (filterGroup == null)
                return sql;

            var sqlFilters = new List<string>();

            // The return inside this lambda skips only the current filter, not the whole group.
            filterGroup.Filters.ForEach(filter =>
            {
                var field = EcmFieldDefinition.QueryByRemoteId(filterGroup.Context, filter.fieldId);
                if (field == null)
                {
                    Log.Error(LOG_CHANNEL.SQL, $"FieldDefinition [{filter.fieldId}] not found! FilterGroup may be incomplete!");
                    return;
                }

                sqlFilters.Add(SqlCompare(field, filter.compareType, filter.value1));
            });

            filterGroup.Groups.ForEach(group =>
            {
                var subFilters = FilterGroupToSQL(group);
                if (subFilters.Length > 0)
                    sqlFilters.Add(subFilters);
            });

            // The flag puts the connector only between parts, never before the first one.
            var first = true;
            sqlFilters.ForEach(sqlFilter =>
            {
                if (!first)
                    sql += " " + (filterGroup.type ?? "AND") + " ";
                sql += sqlFilter;
                first = false;
            });

            // An empty result stays empty, so callers and parent groups can leave out the WHERE
            // clause or skip the part.
            if (sql.Length > 0)
                sql = "(" + sql + ")";

            return sql;
        }

        /// <summary>
        /// Changes the primary key of the row holding the old id. Nothing changes when no row has
        /// that id, and SQLite rejects the update when the new id is already taken, because the
        /// column is the primary key.
        /// </summary>
        public static string AlterElementIdSQL(Table table, string oldElementId, string newElementId)
        {
            return $"UPDATE {table.Name} SET STORAGE_ELEMENT_ID={EscapeValue(newElementId)} WHERE STORAGE_ELEMENT_ID={EscapeValue(oldElementId)}";
        }

        /// <summary>
        /// Case-insensitive equality maps to "=" under NOCASE collation; any unrecognised compare type becomes LIKE.
        /// </summary>
        static string SqlOperator(string compareType)
        {
            if (compareType == "EQUAL") return "=";
            if (compareType == "EQUALSIGNORECASE") return "COLLATE NOCASE =";
            if (compareType == "NOTEQUAL") return "<>";
            if (compareType == "GREATERTHAN") return ">";
            if (compareType == "LESSTHAN") return "<";
            if (compareType == "LESSTHANEQUALS") return "<=";
            if (compareType == "GREATERTHANEQUALS") return ">=";
            // LIKE and ILIKE also land here, and SqlCompare then surrounds the value with % signs.
            return "LIKE";
        }
        /// <summary>
        /// Produces one condition of the form column, operator, value. LIKE and ILIKE become a
        /// substring LIKE. The seven comparison types convert the value by column type: INTEGER to
        /// long, DOUBLE and CURRENCY to double, DATE, TIME and DATETIME through the context's
        /// formatter, and anything else is kept as text. An empty value counts as "0", and a value
        /// that cannot be parsed becomes zero with a logged error. A null column throws.
        /// </summary>
        static string SqlCompare(EcmFieldDefinition column, string compareType, string value1, bool extended = false)
        {
            if (column == null)
                throw new ArgumentNullException(nameof(column));
            var sqlOperator = SqlOperator(compareType);
            // This is the value for compare types that neither branch below matches. They also
            // receive LIKE from SqlOperator, so an unrecognised type acts as a substring match:
            // for value "ab" it gives "Name" LIKE '%ab%'.
            object value = "%" + value1 + "%";
            // Boolean input is normalised to "1" or "0" through ToBool before the branches. Under
            // a comparison type it then passes through the text branch as '1' or '0'.
            if (column.type == "BOOLEAN")
            {
                value1 = value1.ToBool() ? "1" : "0";
            }

            if (compareType == "LIKE"
                || compareType == "ILIKE")
            {
                sqlOperator = "LIKE";
                value = "%" + value1 + "%";
            }
            else if (compareType == "EQUAL"
                     || compareType == "EQUALSIGNORECASE"
                     || compareType == "NOTEQUAL"
                     || compareType == "GREATERTHAN"
                     || compareType == "LESSTHAN"
                     || compareType == "GREATERTHANEQUALS"
                     || compareType == "LESSTHANEQUALS")
            {
                // EscapeValue has no case for long, so the parsed number is emitted as quoted
                // text: "5" becomes '5'.
                if (column.type == "INTEGER")
                {
                    if (string.IsNullOrEmpty(value1))
                        value1 = "0";
                    if (long.TryParse(value1, out long result))
                        value = result;
                    else
                    {
                        value = 0L;
                        Log.Error(LOG_CHANNEL.SQL,
                            $"StorageUtils.SqlCompare: could not parse INTEGER: \"{value1}\". using {value}");
                    }
                }
                else if (column.type == "DOUBLE"
                         || column.type == "CURRENCY")
                {
                    if (string.IsNullOrEmpty(value1))
                        value1 = "0";

                    // A double goes out unquoted, with any comma turned into a dot by EscapeValue.
                    if (double.TryParse(value1, out var result))
                        value = result;
                    else
                    {
                        value = 0;
                        Log.Error(LOG_CHANNEL.SQL,
                            $"StorageUtils.SqlCompare: could not parse {column.type}: \"{value1}\". using {value}");
                    }
                }
                else if (column.type == "DATE"
                         || column.type == "TIME"
                         || column.type == "DATETIME")
                {
                    if (string.IsNullOrEmpty(value1))
                        value1 = "0";

                    // The parsed result goes to EscapeValue, which turns a DateTime into a
                    // datetime('...') call.
                    if (value1.TryParseAnyDateTime(column.Context.ValueFormatter, out var result, out var format))
                        value = result;
                    else
                    {
                        value = 0L;
                        Log.Error(LOG_CHANNEL.SQL,
                            $"StorageUtils.SqlCompare: could not parse {column.type}: \"{value1}\". using {value}");
                    }
                }
                else
                {
                    value = value1;
                }
            }

            // Example: a STRING column Name with EQUALSIGNORECASE and "Ab" gives "Name" COLLATE
            // NOCASE = 'Ab'.
            var returnString = EscapeColumn(column.name) + " " + sqlOperator + " " + EscapeValue(value);
            // && binds tighter than ||, so this means (blank value, EQUAL and STRING) or (BOOLEAN
            // with a blank or "0" value). Either case also matches rows where the column is NULL,
            // so a false boolean gives ("Flag" = '0' OR "Flag" IS NULL ). Under LIKE, the boolean
            // value is "%0%", which does not match this case.
            if (string.IsNullOrWhiteSpace(value?.ToString()) && compareType == "EQUAL" && column.type == "STRING" || column.type == "BOOLEAN" && (string.IsNullOrWhiteSpace(value?.ToString()) || value.ToString().Trim() == "0"))
            {
                returnString = "(" + returnString + " OR " + EscapeColumn(column.name) + " IS NULL )";
            }
            return returnString;
        }

        /// <summary>
        /// INSERT OR REPLACE makes SQLite delete any row with the same primary key and insert the
        /// new one, so columns missing from the entry are not kept from the old row. Only entry
        /// keys that are also table fields are written, and other keys are ignored.
        /// </summary>
        public static string InsertOrReplaceSQL(Table table, Entry values)
        {
            var sql = "INSERT OR REPLACE INTO " + table.Name;
            var columns = "";
            var vals = "";

            // True while nothing has been written, so the first column and value get no leading
            // comma.
            var addSeparator = true;

            if (values.ContainsKey("STORAGE_ELEMENT_ID"))
            {
                columns += EscapeColumn("STORAGE_ELEMENT_ID");
                vals += EscapeValue(values.ElementId);
                addSeparator = false;
            }
            else
            {
                Log.Warn(LOG_CHANNEL.SQL,$"Inserting Storage Entry without Element ID! (Table: {table.Name}");
            }

            foreach (var field in table.Fields)
            {
                if (values.ContainsKey(field.Name))
                {
                    columns += (addSeparator?"":", ") + EscapeColumn(field.Name);
                    var val = values[field.Name];
                    // The field type is passed along so that DATE values lose their time part.
                    vals += (addSeparator ? "" : ", ") + EscapeValue(val, field.FieldType);
                    addSeparator = false;
                }
            }

            sql += " ( " + columns + " ) Values ( " + vals + " )";

            return sql;
        }

        public static string DeleteSQL(Table table, string elementId)
        {
            // Deleting an id that has no row is a no-op in SQLite.
            return $"DELETE FROM {table.Name} WHERE {EscapeColumn("STORAGE_ELEMENT_ID")} = {EscapeValue(elementId)}";
        }

        /// <summary>
        /// Sets only the table fields present in the entry and leaves the other columns as they
        /// are. When the entry has no element id, it logs an error and returns null instead of SQL.
        /// </summary>
        public static string UpdateSQL(Table table, Entry values)
        {
            var sql = "UPDATE " + table.Name + " SET ";

            var addSeparator = true;

            if (!values.ContainsKey("STORAGE_ELEMENT_ID"))
            {
                Log.Error(LOG_CHANNEL.SQL, $"Updating Storage Entry without Element ID! (Table: {table.Name}");
                return null;
            }

            foreach (var field in table.Fields)
            {
                if (values.ContainsKey(field.Name))
                {
                    sql += (addSeparator ? "" : ", ");
                    // The field type is passed along, as on insert, so that DATE values lose
                    // their time part.
                    sql += EscapeColumn(field.Name)+ " = " + EscapeValue(values[field.Name], field.FieldType);
                    addSeparator = false;
                }
            }

            sql += $" WHERE STORAGE_ELEMENT_ID = {EscapeValue(values.ElementId)}";

            return sql;
        }

        /// <summary>
        /// Matches exactly and case-sensitively. Any other text gives UNKNOWN, which DataTypeToSQL
        /// stores as TEXT and logs.
        /// </summary>
        public static DataType StringToDataType(string type)
        {
            if (type == "AUTOINCREMENT") return DataType.AUTOINCREMENT;
            if (type == "BOOLEAN") return DataType.BOOLEAN;
            if (type == "CURRENCY") return DataType.CURRENCY;
            if (type == "DATE") return DataType.DATE;
            if (type == "DATETIME") return DataType.DATETIME;
            if (type == "DOUBLE") return DataType.DOUBLE;
            if (type == "FULLTEXT") return DataType.FULLTEXT;
            if (type == "INTEGER") return DataType.INTEGER;
            if (type == "STRING") return DataType.STRING;
            if (type == "TEXT") return DataType.TEXT;
            if (type == "TIME") return DataType.TIME;
            return DataType.UNKNOWN;
        }

        /// <summary>
        /// Dispatches on the exact runtime type, so int, long, decimal and other types fall to the
        /// final quoted-text branch. null gives NULL, bool gives 1 or 0, strings are quoted with
        /// embedded single quotes doubled ("O'Neil" gives 'O''Neil'), and float or double use a dot
        /// even where the culture prints a comma ("2,5" gives 2.5). dataType matters only for
        /// DateTime.
        /// </summary>
        public static string EscapeValue(object value, DataType dataType = DataType.STRING)
        {
            if (value == null)
                return "NULL";

            if (value.GetType() == typeof(bool))
            {
                return (bool)value ? "1" : "0";
            }
            else if (value.GetType() == typeof(string))
            {
                return "'" + value.ToString().Replace("'", "''") + "'";
            }
            else if (value.GetType() == typeof(float) || value.GetType() == typeof(double))
            {
                return value.ToString().Replace(',', '.');
            }
            else if (value.GetType() == typeof(DateTime))
            {
                var ret = "datetime('";
                var val = (DateTime)value;
                if (dataType == DataType.DATE)
                {
                    // DATE keeps year, month and day and sets the time to 00:00:00. The "s" format
                    // writes no zone, so the UTC kind does not change the text.
                    value = new DateTime(val.Year,val.Month,val.Day,0,0,0,0,DateTimeKind.Utc);
                }
                // The "s" pattern writes yyyy-MM-ddTHH:mm:ss, which SQLite's datetime() accepts
                // and stores as text.
                return ret + ((DateTime)value).ToString("s") + "')";
            }
            else
            {
                return "'" + value.ToString().Replace("'", "''") + "'";
            }
        }

        /// <summary>
        /// Booleans are stored as INTEGER 0 or 1, and dates and times get NUMERIC affinity. UNKNOWN
        /// and any other value fall back to TEXT with a logged error rather than failing table
        /// creation.
        /// </summary>
        static string DataTypeToSQL(DataType fieldType)
        {
            switch (fieldType)
            {
                case DataType.AUTOINCREMENT:
                    return "INTEGER";
                case DataType.BOOLEAN:
                    return "INTEGER";
                case DataType.CURRENCY:
                    return "REAL";
                case DataType.DATE:
                    return "NUMERIC";
                case DataType.DATETIME:
                    return "NUMERIC";
                case DataType.DOUBLE:
                    return "REAL";
                case DataType.FULLTEXT:
                    return "TEXT";
                case DataType.INTEGER:
                    return "INTEGER";
                case DataType.STRING:
                    return "TEXT";
                case DataType.TEXT:
                    return "TEXT";
                case DataType.TIME:
                    return "NUMERIC";
                case DataType.UNKNOWN:
                    Log.Error(LOG_CHANNEL.SQL, $"DataTypeToSQL: DataType.UNKNOWN found. returning \"TEXT\"");
                    return "TEXT";
                default:
                    Log.Error(LOG_CHANNEL.SQL, $"DataTypeToSQL: Invalid DataType ({fieldType}) found. returning \"TEXT\"");
                    return "TEXT";
            }
        }

        /// <summary>
        /// Double quotes delimit identifiers in SQLite, and embedded double quotes are doubled, so
        /// Name becomes "Name".
        /// </summary>
        static string EscapeColumn(string columnName)
        {
            columnName = columnName.Replace("'", "''").Replace("\"", "\"\"");
            return "\"" + columnName + "\"";
        }

        public static string QueryByIdSQL(Table table, string ElementId)
        {
            // The element id is the primary key, so this returns at most one row.
            return $"SELECT * FROM {table.Name} WHERE STORAGE_ELEMENT_ID = {EscapeValue(ElementId)}";
        }

        public static string QueryBySQL(Table table, string field, object arg)
        {
            // The argument is escaped with the default STRING type. Table.QueryBy only calls this
            // for a name found in its fields.
            return $"SELECT * FROM {table.Name} WHERE {EscapeColumn(field)} = {EscapeValue(arg)}";
        }
    }
}
