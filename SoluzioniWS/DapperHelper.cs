/*
 * Runs SQL through Dapper over OleDb, opening a new connection from the MainConnectionString
 * setting for every call. InConnection wraps each call in a read-uncommitted transaction that is
 * committed only on request: Execute and ExecuteScalar commit by default, and Query never does.
 * EseguiSql runs one SELECT per table in parallel and merges the rows, and Combo feeds it a
 * DISTINCT select.
 */
using Dapper;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Threading.Tasks;

namespace SoluzioniWS
{
    public static class DapperHelper
    {
        /// <summary>
        /// Sets global Dapper options: names are not matched underscore-insensitively, and string
        /// parameters are sent as non-Unicode AnsiString.
        /// </summary>
        public static void Init()
        {
            DefaultTypeMap.MatchNamesWithUnderscores = false;
            SqlMapper.AddTypeMap(typeof(string), DbType.AnsiString);
        }

        public static string MainConnectionString()
        {
            return ConfigurationManager.AppSettings["MainConnectionString"];
        }

        /// <summary>
        /// Without commit, disposing the transaction leaves the work uncommitted. An exception from
        /// connectionProc skips the commit, while the using blocks still close everything.
        /// </summary>
        public static void InConnection(Action<OleDbConnection, OleDbTransaction> connectionProc, bool commit = false)
        {
            using (var connection = new OleDbConnection(MainConnectionString()))
            {
                connection.Open();
                using (OleDbTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted))
                {
                    connectionProc.Invoke(connection, transaction);
                    if (commit)
                        transaction.Commit();
                }
                connection.Close();
            }
        }

        public static TType ExecuteScalar<TType>(string sqlSelect, CommandType commandType = CommandType.Text, dynamic param = null, bool commit = true)
        {
            TType ret = default(TType);
            // The lambda assigns ret through the closure, and the command timeout is 180 seconds.
            InConnection((connection, transaction) => ret = SqlMapper.ExecuteScalar<TType>(connection, sqlSelect, param, transaction, commandTimeout: 180, commandType: commandType), commit);
            return ret;
        }

        public static int Execute(string sqlSelect, dynamic param = null, bool commit = true)
        {
            return Execute(sqlSelect, CommandType.Text, param, commit);
        }

        public static int Execute(string sqlSelect, CommandType commandType = CommandType.Text, dynamic param = null, bool commit = true)
        {
            int ret = 0;
            InConnection((connection, transaction) => ret = SqlMapper.Execute(connection, sqlSelect, param, transaction, commandTimeout: 180, commandType: commandType), commit);
            return ret;
        }

        /// <summary>
        /// Dapper buffers the rows by default, so they are read before the connection is disposed.
        /// </summary>
        public static IEnumerable<TType> Query<TType>(string sqlSelect, dynamic param = null)
        {
            IEnumerable<TType> rows = new List<TType>();
            InConnection((connection, transaction) => rows = SqlMapper.Query<TType>(connection, sqlSelect, param, transaction, commandTimeout: 180));
            return rows;
        }

        public static IEnumerable<TRet> Combo<TRet>(IEnumerable<string> tables, string top, string fieldName, string sqlWhere, DynamicParameters parameters = null, Func<IEnumerable<TRet>, IEnumerable<TRet>> groupByClientFunc = null) where TRet : new()
        {
            // For example, top 'TOP 10' and field 'Code' give 'SELECT DISTINCT TOP 10 Code'.
            var sqlSelect = "SELECT DISTINCT " + top + " " + fieldName;
            return EseguiSql(tables, sqlSelect, sqlWhere, "", parameters, groupByClientFunc);
        }

        private class TaskItem<TRet>
        {
            public TaskItem()
            {
                Items = new List<TRet>();
            }

            public IEnumerable<TRet> Items { get; set; }
        }

        public static IList<TRet> EseguiSql<TRet>(IEnumerable<string> nomiTabelle,
                                string sqlSelect, string sqlWhere, string sqlGroupBy, DynamicParameters parameters,
                                Func<IEnumerable<TRet>, IEnumerable<TRet>> groupByClientFunc = null, IList<TRet> itemsZero = null)
        {
            var dictionaryDati = new ConcurrentDictionary<string, TaskItem<TRet>>();
            var tasks = new List<Task>();
            foreach (var tabella in nomiTabelle)
            {
                // For example, table T, select 'SELECT A', where 'B=1' and an empty group by give
                // 'SELECT A  FROM T FF  WHERE  B=1 '. An empty where drops the WHERE keyword.
                var sqlSelectTabella = sqlSelect + "  FROM " + tabella + " FF " +
                                       (!string.IsNullOrEmpty(sqlWhere) ? " WHERE " : "") + " " + sqlWhere + " " + sqlGroupBy;
                sqlSelectTabella = sqlSelectTabella.Replace("#TABLE#", tabella);
                // Each task opens its own connection through Query. Results go into the dictionary
                // keyed by table name, so a repeated name overwrites its entry.
                var task = Task.Factory.StartNew(() =>
                {
                    var items = DapperHelper.Query<TRet>(sqlSelectTabella, parameters);
                    dictionaryDati.AddOrUpdate(tabella, s => new TaskItem<TRet> { Items = items },
                                                            (s, item) => { item.Items = items; return item; });
                });
                tasks.Add(task);
            }
            Task.WaitAll(tasks.ToArray());
            if (itemsZero == null)
                itemsZero = new List<TRet>();
            // Merges in table order, starting from itemsZero. Union drops duplicates by the
            // element type's default equality.
            itemsZero = nomiTabelle.Aggregate(itemsZero, (current, tabella) => current.Union(dictionaryDati[tabella].Items).ToList()).ToList();

            if (groupByClientFunc != null)
            {
                // Nulls are removed only when a grouping function is given, and that function
                // receives the in-memory list as an IQueryable.
                itemsZero = itemsZero.Where(el => el != null).ToList();
                itemsZero = groupByClientFunc(itemsZero.AsQueryable()).ToList();
            }

            return itemsZero.ToList();
        }

        /// <summary>
        /// Joins with operatorAndOr unless sqlSelect is empty or ends with WHERE in any case. For
        /// example, 'WHERE' plus 'a=1' gives 'WHERE  (a=1) ', and 'x=2' plus 'a=1' with AND gives
        /// 'x=2 AND (a=1) '.
        /// </summary>
        public static string AddWhere(string sqlSelect, string whereClause, string operatorAndOr)
        {
            if (string.IsNullOrEmpty(whereClause))
                return sqlSelect;
            sqlSelect += " " + (String.IsNullOrEmpty(sqlSelect) || sqlSelect.Trim().ToLower().EndsWith("where") ? "" : operatorAndOr) + " (" + whereClause + ") ";
            return sqlSelect;
        }

    }
}
