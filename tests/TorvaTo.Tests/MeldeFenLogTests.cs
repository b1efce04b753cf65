/*
 * Checks that each MeldeFenLog call writes to its own file, with ping errors sharing the error
 * log.
 */
using IxreTix;
using System;
using System.IO;
using Xunit;

namespace TorvaTo.Tests
{
    public class MeldeFenLogTests
    {
        [Fact]
        public void EachKindOfEntryLandsInItsOwnFile()
        {
            // A new GUID per run keeps entries from earlier runs out of the assertions.
            string id = Guid.NewGuid().ToString();
            MeldeFenLog.Log("Tests", "process " + id);
            MeldeFenLog.LogError("Tests", "error " + id);
            MeldeFenLog.LogIpPingError("Tests", "ping " + id);
            MeldeFenLog.LogException("Tests", "exception " + id);

            // Plain concatenation means one of the two parts must carry the path separator.
            string process = File.ReadAllText(MeldeFenLog.LogFilesDir + MeldeFenLog.MeldeFenProcessLogFile);
            string errors = File.ReadAllText(MeldeFenLog.LogFilesDir + MeldeFenLog.MeldeFenErrorLogFile);
            string exceptions = File.ReadAllText(MeldeFenLog.LogFilesDir + MeldeFenLog.MeldeFenExceptionLogFile);
            Assert.Contains("process " + id, process);
            Assert.Contains("error " + id, errors);
            Assert.Contains("ping " + id, errors);
            Assert.Contains("exception " + id, exceptions);
            // After the expected entries are cut out, no trace of the id may remain, so no other
            // kind of entry landed in this file.
            Assert.DoesNotContain(id, process.Replace("process " + id, ""));
            Assert.DoesNotContain(id, errors.Replace("error " + id, "").Replace("ping " + id, ""));
            Assert.DoesNotContain(id, exceptions.Replace("exception " + id, ""));
        }
    }
}
