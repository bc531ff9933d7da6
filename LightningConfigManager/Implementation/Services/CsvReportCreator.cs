/*
 * Serialises a list of report objects to CSV bytes, with one column per public property of T, a
 * header row first and every field quoted.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.Implementation.Services
{
    public class CsvReportCreator<T> : IReportCreator<T> where T : IReport
    {
        public byte[] Create(List<T> dto)
        {
            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Quote = '"',
                Escape = '"',
                ShouldQuote = _ => true
            };

            using var mem = new MemoryStream();
            using var writer = new StreamWriter(mem, Encoding.UTF8);
            // The CsvWriter owns the StreamWriter and disposes it; the memory stream is read
            // before any of these using declarations dispose it.
            using var csv = new CsvWriter(writer, config, false);

            // Add header row
            var props = typeof(T).GetProperties();
            // One property array drives both the header and every row, so columns stay aligned; a
            // CsvHelper Name attribute replaces a header with its first name.
            foreach (var prop in props)
            {
                var name = prop.GetCustomAttribute<NameAttribute>();
                csv.WriteField(name?.Names[0] ?? prop.Name);
            }
            csv.NextRecord();

            // Add data rows
            foreach (var d in dto)
            {
                foreach (var prop in props)
                {
                    var val = prop.GetValue(d);
                    csv.WriteField(val);
                }
                csv.NextRecord();
            }
            writer.Flush(); // Ensure all data is written
            // StreamWriter with Encoding.UTF8 writes a byte-order mark first, so the array starts
            // with it; an empty list yields only the header row.
            return mem.ToArray();
        }
    }
}
