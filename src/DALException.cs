using System;
using System.Data;

namespace Common
{
    /// <summary>
    /// A failure of the data-access layer, with the DataSet it was working on.
    /// </summary>
    public class DALException : Exception
    {
        private readonly DataSet dataSet;

        public DALException(string message, Exception innerException, DataSet ds)
            : base(message, innerException)
        {
            dataSet = ds;
        }

        public DataSet DataSet
        {
            get { return dataSet; }
        }
    }
}
