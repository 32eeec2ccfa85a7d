/*
 * Holds a simple in-memory table: an ordered list of column names plus rows stored as dictionaries
 * keyed by column name. AddRow maps values to columns by position.
 */
using System;
using System.Collections.Generic;

public class DataRow : Dictionary<string, object>
{
    /// <summary>
    /// Reading a missing column returns null instead of throwing, and assigning adds or replaces
    /// the entry.
    /// </summary>
    public object this[string column]
    {
        get
        {
            return ContainsKey(column) ? base[column] : null;
        }
        set
        {
            if(ContainsKey(column))
                base[column] = value;
            else
                Add(column,value);
        }
    }
}

public class DataTable
{
    public DataTable()
    {
        Columns = new List<string>();
        Rows = new List<DataRow>();
    }
    
    public List<string> Columns { get; set; }
    public List<DataRow> Rows { get; set; }

    public DataRow this[int row]
    {
        get { return Rows[row]; }
    }

    public void AddRow(object[] values)
    {
        // Values are matched to Columns by position: columns [id, name] with values [1, "x"] give
        // id=1 and name="x".
        if (values.Length != Columns.Count)
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");

        var row = new DataRow();
        for(var i = 0; i < values.Length; i++)
        {
            row[Columns[i]] = values[i];
        }
        Rows.Add(row);
    }
}
