using System.Data;

namespace DataAccess
{
    /// <summary>
    /// A location kind: table LocKind with the columns of the schema's LocKind.
    /// </summary>
    public class KindDS : DataSet
    {
        public KindDS()
        {
            DataTable table = Tables.Add("LocKind");
            table.Columns.Add("LocKindId", typeof(string));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("MId", typeof(string));
            table.Columns.Add("TNo", typeof(string));
            table.Columns.Add("R", typeof(int)).DefaultValue = 0;
            table.Columns.Add("T", typeof(int)).DefaultValue = 0;
        }
    }
}
