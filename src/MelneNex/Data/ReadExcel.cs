using System;
using System.Data;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace MelneNex.Data
{
    /// <summary>
    /// Reads a worksheet (.xls/.xlsx) or a .csv file into a DataSet through ExcelDataReader: one table
    /// a sheet, its first row the column names, the cells as the file holds them (numbers, dates, text;
    /// empty ones DBNull). A .csv without a byte-order mark is read as GB2312 text, as Excel saves it.
    /// </summary>
    public class ReadExcel
    {
        private readonly string path;

        /// <summary>A worksheet file at that path.</summary>
        public ReadExcel(string path)
        {
            this.path = path;
        }

        /// <summary>The .csv file FileName in the folder.</summary>
        public ReadExcel(string folder, string fileName)
        {
            path = Path.Combine(folder, fileName);
        }

        /// <summary>The worksheet's sheets.</summary>
        public DataSet Execl()
        {
            using (FileStream stream = File.OpenRead(path))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
                return Read(reader);
        }

        /// <summary>The .csv file as one table.</summary>
        public DataSet Csv()
        {
            ExcelReaderConfiguration config = new ExcelReaderConfiguration { FallbackEncoding = Encoding.GetEncoding(936) };
            using (FileStream stream = File.OpenRead(path))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateCsvReader(stream, config))
                return Read(reader);
        }

        private static DataSet Read(IExcelDataReader reader)
        {
            DataSet ds = new DataSet();
            do
            {
                DataTable table = new DataTable(reader.Name);
                while (reader.Read())
                {
                    if (table.Columns.Count == 0)
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string name = Convert.ToString(reader.GetValue(i)).Trim();
                            table.Columns.Add(name == "" || table.Columns.Contains(name) ? "Column" + (i + 1) : name, typeof(object));
                        }
                        continue;
                    }
                    DataRow row = table.NewRow();
                    for (int i = 0; i < table.Columns.Count && i < reader.FieldCount; i++)
                        row[i] = reader.GetValue(i) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
                if (table.Columns.Count > 0) ds.Tables.Add(table);
            } while (reader.NextResult());
            return ds;
        }
    }
}
