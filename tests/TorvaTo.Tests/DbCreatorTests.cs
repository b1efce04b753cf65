/*
 * Checks the favourites store end to end: one DbCreator writes a source twice, a destination and a
 * group, and a second one opened on the same folder must read back one row of each, every value
 * intact.
 */
using ElveVio;
using ElveVio.Models;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace TorvaTo.Tests
{
    public class DbCreatorTests
    {
        // The statement the main window stores a favourite with.
        const string InsertFavourite = "INSERT OR IGNORE INTO {0} (Host_name, ip_address) VALUES (@host, @address)";

        /// <summary>
        /// Same call order as the main window's constructor: file, connection, then tables.
        /// </summary>
        static DbCreator OpenDb()
        {
            DbCreator db = new DbCreator();
            db.createDbFile();
            db.createDbConnection();
            db.createTables();
            return db;
        }

        [Fact]
        public void FavouritesAndGroupsAreStoredOnceAndKeptAcrossStarts()
        {
            // A fresh folder set as the working directory gives each run an empty store, since the
            // database file is created under the working directory, as the next assertion shows.
            string folder = Path.Combine(Path.GetTempPath(), "TorvaTo.Tests." + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;

            DbCreator db = OpenDb();
            Assert.True(File.Exists(Path.Combine(folder, "DB", "Central.db")));
            // The second insert of the same host and address is ignored, so readSources must still
            // return one row.
            for (int i = 0; i < 2; i++)
                db.fillTable(string.Format(InsertFavourite, "favSources"),
                    new SQLiteParameter("@host", "Studio's cam"), new SQLiteParameter("@address", "192.0.2.10"));
            db.fillTable(string.Format(InsertFavourite, "favDestinations"),
                new SQLiteParameter("@host", "screen"), new SQLiteParameter("@address", "192.0.2.20"));
            db.fillTable("INSERT INTO Destination_Group (Group_Number, Host_name, ip_address, Port_Number, Src_Host_name, Src_ip_address) VALUES (@group, @host, @address, @port, @srcHost, @srcAddress)",
                new SQLiteParameter("@group", "1"), new SQLiteParameter("@host", "screen"), new SQLiteParameter("@address", "192.0.2.20"),
                new SQLiteParameter("@port", 5960), new SQLiteParameter("@srcHost", "Studio's cam"), new SQLiteParameter("@srcAddress", "192.0.2.10"));

            // A second start opens the same file.
            DbCreator reopened = OpenDb();
            favSources source = Assert.Single(reopened.readSources("favSources"));
            // The apostrophe in the host name goes through a parameter and must come back
            // unchanged.
            Assert.Equal("Studio's cam", source.Host_name);
            Assert.Equal("192.0.2.10", source.ip_address);
            favDestinations destination = Assert.Single(reopened.readDestinations("favDestinations"));
            Assert.Equal("screen", destination.Host_name);
            Assert.Equal("192.0.2.20", destination.ip_address);
            Group group = Assert.Single(reopened.readGroups("Destination_Group"));
            // Comparing two object arrays checks all six columns at once; the port must come back
            // as the int 5960.
            Assert.Equal(new object[] { "1", "screen", "192.0.2.20", 5960, "Studio's cam", "192.0.2.10" },
                new object[] { group.Group_Number, group.Host_name, group.ip_address, group.Port_Number, group.Src_Host_name, group.Src_ip_address });
        }
    }
}
