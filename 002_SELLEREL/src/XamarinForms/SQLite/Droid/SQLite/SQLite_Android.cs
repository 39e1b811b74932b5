using System;
using System.IO;
using Xamarin.Forms;
using XamarinForms.SQLite.Droid.SQLite;
using SQLite;
using XamarinForms.SQLite.SQLite;

namespace XamarinForms.SQLite.Droid.SQLite 
{
    public class SQLite_Android : ISQLite
    {
        public SQLite_Android()
        {
        }
        /// <summary>
        /// Every call opens a new connection to the same file, so all callers share one database;
        /// the caller owns the returned connection.
        /// </summary>
        public global::SQLite.SQLiteConnection GetConnection()
        {  

       


            // Get the path of the db file.
            var fileName = @"MySQLiteDB.db3";
             
            // We store our database in the application's data directory.
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var path = Path.Combine(documentsPath, fileName); //We combine the path wth the filename, using Platform specific file separator
            var conn = new global::SQLite.SQLiteConnection(path, true); // true: store DateTime values as ticks.
            return conn;
        }
    }
}
