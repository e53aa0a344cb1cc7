// Part of the EF4 provider stand-in for MariaDB (see MariaDbProviderFactory.cs). SQL Server's own
// provider services, which System.Data.Entity carries, give the manifest and the SQL of each command
// tree; the SQL is rewritten for MariaDB and run through MySqlConnector.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace MariaDb.EntityProvider
{
    public sealed class MariaDbProviderServices : DbProviderServices
    {
        public static readonly MariaDbProviderServices Instance = new MariaDbProviderServices();

        static readonly DbProviderServices SqlServer = (DbProviderServices)typeof(DbProviderServices).Assembly
            .GetType("System.Data.SqlClient.SqlProviderServices")
            .GetField("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // The connection is never opened or read: every connection gets the manifest token
            // "2008", where SQL Server's own provider services ask the server for its version and
            // pick the token from that.
            return "2008";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlServer.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbCommand sqlServerCommand = SqlServer.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            var command = new MariaDbCommand { CommandType = sqlServerCommand.CommandType };
            command.CommandText = command.CommandType == CommandType.StoredProcedure
                ? Regex.Replace(sqlServerCommand.CommandText, @"\[dbo\]\.|\[|\]", "")
                : ToMariaDb(sqlServerCommand.CommandText);
            foreach (DbParameter source in sqlServerCommand.Parameters)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = source.ParameterName;
                parameter.DbType = source.DbType;
                parameter.Direction = source.Direction;
                parameter.IsNullable = source.IsNullable;
                parameter.Size = source.Size;
                parameter.Value = source.Value;
                command.Parameters.Add(parameter);
            }
            return CreateCommandDefinition(command);
        }

        static readonly Regex Literal = new Regex(@"N?'(?:[^']|'')*'");
        static readonly Regex Top = new Regex(@"\bTOP \(([^)]+)\) ", RegexOptions.IgnoreCase);

        /// <summary>The T-SQL that SQL Server's generator writes, in MariaDB's dialect.</summary>
        public static string ToMariaDb(string sql)
        {
            sql = Regex.Replace(sql, @"convert\(datetime2?, ('[^']*'), 121\)", "$1", RegexOptions.IgnoreCase);
            var text = new StringBuilder();
            int at = 0;
            foreach (Match literal in Literal.Matches(sql))
            {
                text.Append(Code(sql.Substring(at, literal.Index - at)));
                text.Append(literal.Value.TrimStart('N').Replace(@"\", @"\\"));
                at = literal.Index + literal.Length;
            }
            text.Append(Code(sql.Substring(at)));
            sql = text.ToString();

            if (Regex.IsMatch(sql, @"^\s*(insert|update)\b", RegexOptions.IgnoreCase))
                sql = Regex.Replace(sql, @"(\r?\n)select\b", ";$1select", RegexOptions.IgnoreCase);

            for (Match top = Top.Match(sql); top.Success; top = Top.Match(sql))
            {
                int end = EndOfLevel(sql, top.Index);
                sql = sql.Substring(0, end) + " LIMIT " + top.Groups[1].Value + sql.Substring(end);
                sql = sql.Remove(top.Index, top.Length);
            }
            return sql;
        }

        static string Code(string sql)
        {
            sql = sql.Replace("[dbo].", "");
            sql = Regex.Replace(sql, @"\[([^\]]*)\]", "`$1`");
            sql = Regex.Replace(sql, @"^(\s*)insert `", "$1insert into `", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"^(\s*)delete `", "$1delete from `", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"@@ROWCOUNT", "row_count()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"scope_identity\(\)", "last_insert_id()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bas (bit|int|bigint|smallint|tinyint)\)", "as signed)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bas n?varchar\((\d+|max)\)\)", "as char)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bas datetime2?\)", "as datetime(3))", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bas uniqueidentifier\)", "as char(36))", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bSysDateTime\(\)|\bGetDate\(\)", "NOW(3)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bNEWID\(\)", "UUID()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bLEN\(", "CHAR_LENGTH(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bCHARINDEX\(", "LOCATE(", RegexOptions.IgnoreCase);
            return sql;
        }

        /// <summary>Where the query that starts at start ends: its closing bracket, or the end.</summary>
        static int EndOfLevel(string sql, int start)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') quoted = !quoted;
                else if (quoted) continue;
                else if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) return i;
            }
            return sql.Length;
        }
    }
}
