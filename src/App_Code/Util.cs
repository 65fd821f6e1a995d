/*
 * Converts a DataTable into a JSON array with one object per row, keyed by column name, and every
 * cell written as a string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;
using System.Data;

public class Util
{
    public Util()
    {
    }

    /// <summary>
    /// 数据表转换成Json格式
    /// </summary>
    /// <param name="dt">被转换的DataTable</param>
    public static string DtToJson(DataTable dt)
    {
        JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
        // Raised from the serializer's default limit, which would throw on large tables.
        javaScriptSerializer.MaxJsonLength = Int32.MaxValue;
        ArrayList rowList = new ArrayList();
        foreach (DataRow dr in dt.Rows)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            foreach (DataColumn dc in dt.Columns)
            {
                // ToString turns DBNull into "" and numbers into text, so 5 is emitted as "5".
                dictionary.Add(dc.ColumnName, dr[dc.ColumnName].ToString());
            }
            rowList.Add(dictionary);
        }
        return javaScriptSerializer.Serialize(rowList);
    }
}
