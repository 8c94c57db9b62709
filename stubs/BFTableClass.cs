// Stand-in for the table engine's COM class mon2kdbe.BFTableClass, which can't be had here.
// It keeps a table in a plain UTF-8 text file: the first line holds the field names, tab-separated;
// a line "#index<TAB>name<TAB>field1<TAB>field2" declares an index on two fields; every other line
// is one record, its values tab-separated in field order. Only the members the program calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace mon2kdbe
{
    internal sealed class BFTableClass
    {
        private const string IndexMark = "#index";

        private string path;
        private string[] fields;
        private readonly Dictionary<string, string[]> indexes = new Dictionary<string, string[]>();
        private readonly List<string[]> records = new List<string[]>();
        private string[] index;
        private int position;

        /// <summary>Reads the table file; 0 when opened, 1 when it is missing or has no field line.</summary>
        public int Open(string path)
        {
            if (!File.Exists(path))
            {
                return 1;
            }
            string[] lines = File.ReadAllLines(path);
            if (lines.Length == 0)
            {
                return 1;
            }
            this.path = path;
            this.fields = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; i++)
            {
                string[] values = lines[i].Split('\t');
                if (values[0] == IndexMark && values.Length == 4)
                {
                    this.indexes[values[1]] = new string[] { values[2], values[3] };
                }
                else if (lines[i].Length > 0)
                {
                    this.records.Add(values);
                }
            }
            this.position = 0;
            return 0;
        }

        public void Close()
        {
            this.path = null;
            this.records.Clear();
            this.indexes.Clear();
            this.index = null;
        }

        /// <summary>0 when the file declares the index, 1 otherwise.</summary>
        public int SetIndex(string name)
        {
            return this.indexes.TryGetValue(name, out this.index) ? 0 : 1;
        }

        /// <summary>7 when a record matches both fields of the current index; that record becomes current.</summary>
        public int MultiSeek2(string first, string second)
        {
            if (this.index != null)
            {
                for (int i = 0; i < this.records.Count; i++)
                {
                    this.position = i;
                    if (this.Get(this.index[0]) == first && this.Get(this.index[1]) == second)
                    {
                        return 7;
                    }
                }
                this.position = this.records.Count;
            }
            return 0;
        }

        /// <summary>Adds an empty record and makes it current; Update writes it.</summary>
        public void Append()
        {
            this.records.Add(new string[this.fields.Length]);
            this.position = this.records.Count - 1;
        }

        public object get_Value(string field)
        {
            return this.Get(field);
        }

        public void set_Value(string field, string value)
        {
            string[] record = this.records[this.position];
            if (record.Length < this.fields.Length)
            {
                Array.Resize(ref record, this.fields.Length);
                this.records[this.position] = record;
            }
            record[this.FieldIndex(field)] = value;
        }

        public string get_LinksValue(string field)
        {
            return this.Get(field);
        }

        public void set_LinksValue(string field, string value)
        {
            this.set_Value(field, value);
        }

        /// <summary>Writes the whole table back; 0 when the file is written, 1 otherwise.</summary>
        public int Update()
        {
            List<string> lines = new List<string>();
            lines.Add(string.Join("\t", this.fields));
            foreach (KeyValuePair<string, string[]> declared in this.indexes)
            {
                lines.Add(string.Join("\t", IndexMark, declared.Key, declared.Value[0], declared.Value[1]));
            }
            foreach (string[] record in this.records)
            {
                lines.Add(string.Join("\t", record));
            }
            try
            {
                File.WriteAllLines(this.path, lines);
            }
            catch (Exception)
            {
                return 1;
            }
            return 0;
        }

        public int RecCount
        {
            get { return this.records.Count; }
        }

        public bool EOF
        {
            get { return this.position >= this.records.Count; }
        }

        public void Top()
        {
            this.position = 0;
        }

        public void Next()
        {
            this.position++;
        }

        private string Get(string field)
        {
            string[] record = this.records[this.position];
            int column = this.FieldIndex(field);
            return column < record.Length && record[column] != null ? record[column] : string.Empty;
        }

        private int FieldIndex(string field)
        {
            int column = Array.IndexOf(this.fields, field);
            if (column < 0)
            {
                throw new ArgumentException(field);
            }
            return column;
        }
    }
}
