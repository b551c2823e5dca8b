/*
 * Holds one map's configuration values as public fields, and ToString lists them as name=value
 * pairs.
 */
using UnityEngine;

public class MomoMapData
{
    public string DN;
    public string ID;
    public string SN;
    public string Ser;
    public string Nser;
    public float FP;
    public string RMap;
    public string RVIP;
    public int UC;
    public int UCData;

    public MomoMapData()
    {

    }

    /// <summary>
    /// Output follows the append order below and ends with a trailing ", "; for example, DN "a" and
    /// ID "1" start the text with "DN=a, ID=1, ".
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        builder.AppendFormat("{0}={1}, ", "DN", DN);
        builder.AppendFormat("{0}={1}, ", "ID", ID);
        builder.AppendFormat("{0}={1}, ", "SN", SN);
        builder.AppendFormat("{0}={1}, ", "Ser", Ser);
        builder.AppendFormat("{0}={1}, ", "Nser", Nser);
        builder.AppendFormat("{0}={1}, ", "FP", FP);
        builder.AppendFormat("{0}={1}, ", "RMap", RMap);
        builder.AppendFormat("{0}={1}, ", "UC", UC);
        builder.AppendFormat("{0}={1}, ", "UCData", UCData);

        return builder.ToString();
    }
}
