/*
 * Manages one SQLite file, DB\Central.db under the current directory, holding favourite sources,
 * favourite destinations and destination groups. Calls must come in order: createDbFile sets
 * dbFilePath, createDbConnection opens the connection and the shared command from that path, and
 * only then can tables be created, filled or read. Each read method reuses one list held in a
 * field, clearing and refilling it and returning the same object, so an earlier result changes on
 * the next read of that kind.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data.SQLite;
using System.IO;
using ElveVio.Models;

namespace ElveVio
{
    class DbCreator
    {
        /// <summary>
        /// Built once when the object is created, so a later change of working directory does not
        /// move the database.
        /// </summary>
        string dbPath = Environment.CurrentDirectory + @"\DB";
        string dbFilePath;
        SQLiteConnection dbConnection;
        SQLiteCommand command;
        string sqlCommandSource, sqlCommandDestination, sqlCommandGroup;

        List<favSources> fav = new List<favSources>();
        List<favDestinations> Dest = new List<favDestinations>();
        List<Group> grp = new List<Group>();
        public void createDbFile()
        {
            if(!string.IsNullOrEmpty(dbPath))
                if (!Directory.Exists(dbPath))
                    Directory.CreateDirectory(dbPath);

            dbFilePath = dbPath + @"\Central.db";
            // An existing file is left as it is, so stored rows survive restarts.
            if (!File.Exists(dbFilePath))
            {
                SQLiteConnection.CreateFile(dbFilePath);

            }

        }
        /// <summary>
        /// Needs createDbFile first, since dbFilePath is only set there. The open connection and
        /// shared command stay in fields for the object's lifetime. The returned string is the
        /// connection string itself.
        /// </summary>
        public string createDbConnection()
        {
            string dbConnPath = string.Format("Data Source={0};", dbFilePath);
            dbConnection = new SQLiteConnection(dbConnPath);
            dbConnection.Open();
            command = dbConnection.CreateCommand();

            return dbConnPath;
        }
        public void createTables()
        {
            // IF NOT EXISTS makes all three statements safe to repeat on every start. The unique
            // pair means a plain INSERT of the same host name and address twice fails.
            sqlCommandSource = "CREATE TABLE IF NOT EXISTS favSources ( ID INTEGER PRIMARY KEY AUTOINCREMENT, Host_name TEXT NOT NULL, ip_address TEXT NOT NULL,  unique (Host_name, ip_address)); ";
            sqlCommandDestination = "CREATE TABLE IF NOT EXISTS favDestinations ( ID INTEGER PRIMARY KEY AUTOINCREMENT, Host_name TEXT NOT NULL, ip_address TEXT NOT NULL,  unique (Host_name, ip_address)); ";
            // Uniqueness covers only the destination pair, so one host and address can appear in
            // only one group row, whatever its source or port.
            sqlCommandGroup = "CREATE TABLE IF NOT EXISTS Destination_Group ( ID INTEGER PRIMARY KEY AUTOINCREMENT, Group_Number TEXT NOT NULL, Host_name TEXT NOT NULL, ip_address TEXT NOT NULL, Port_Number INT NOT NULL,  Src_Host_name TEXT NOT NULL, Src_ip_address TEXT NOT NULL, unique (Host_name, ip_address)); ";
            executeQuery(sqlCommandSource);
            executeQuery(sqlCommandDestination);
            executeQuery(sqlCommandGroup);

        }
        /// <summary>
        /// A fresh command per call keeps parameters from one statement out of the next. The shared
        /// command field is left for the readers.
        /// </summary>
        public void executeQuery(string sqlCommand, params SQLiteParameter[] parameters)
        {
                SQLiteCommand sqliteCmd = dbConnection.CreateCommand();
                sqliteCmd.CommandText = sqlCommand;
                sqliteCmd.Parameters.AddRange(parameters);
                sqliteCmd.ExecuteNonQuery();
        }
        public List<favSources> readSources(string tableName)
        {
            fav.Clear();
            // Columns are read by position: index 0, the ID, is skipped, and 1 and 2 are Host_name
            // and ip_address as laid out in createTables. The named table must match that layout.
            command.CommandText = "SELECT * FROM " + tableName;
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.HasRows)
            {
                while(reader.Read())
                {
                    favSources fv = new favSources(reader.GetString(1), reader.GetString(2));
                    fav.Add(fv);
                }
            }
            reader.Close();
            reader.Dispose();
            return fav;
        }

        public List<favDestinations> readDestinations(string tableName)
        {
            Dest.Clear();
            command.CommandText = "SELECT * FROM " + tableName;
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.HasRows)
            {
                while (reader.Read())
                {
                    // Only name and address are stored, so the last two constructor arguments are
                    // filled with 0 and null.
                    favDestinations fv = new favDestinations(reader.GetString(1), reader.GetString(2),0,null);
                    Dest.Add(fv);
                }
            }

            reader.Close();
            reader.Dispose();
            return Dest;
        }
        public List<Group> readGroups(string tableName)
        {
            grp.Clear();
            command.CommandText = "SELECT * FROM " + tableName;
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.HasRows)
            {
                while (reader.Read())
                {
                    // Positions 1 to 6 follow Destination_Group's column order: Group_Number,
                    // Host_name, ip_address, Port_Number as an Int32, Src_Host_name and
                    // Src_ip_address.
                    Group gp = new Group(reader.GetString(1), reader.GetString(2), reader.GetString(3), reader.GetInt32(4), reader.GetString(5), reader.GetString(6));
                    grp.Add(gp);
                }
            }
            reader.Close();
            reader.Dispose();
            return grp;
        }
        /// <summary>
        /// Runs the statement once, with its values as parameters.
        /// </summary>
        public void fillTable(string query, params SQLiteParameter[] parameters)
        {
            executeQuery(query, parameters);
        }

    }
}
