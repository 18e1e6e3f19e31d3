using System;
using System.Linq;

namespace Misc
{
    #region CSVReader Exception Method

    /// <summary>
    /// Exception type that carries only a message string for CSV reading errors.
    /// </summary>
    public class CSVReaderException : ApplicationException
    {
        /// <summary>
        /// Public CSVReaderException already defined as it inherits from an Application Exception
        /// 
        /// returns a new CSVReader Exception message based on the parameter string message
        /// </summary>
        /// <param name="message"></param>
        public CSVReaderException(string message)
            : base(message)
        {

        }
    }

    #endregion
}
