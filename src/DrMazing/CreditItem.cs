/*
 * Holds one line of a credits list: a font flag, an x and y offset, and its text. Read fills these
 * from a split row of strings, parsing the first three entries as integers and taking the fourth
 * as the text.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GarveLin.Norvitra.Awesome;


namespace DrMazing
{
    #region CreditItem
    public class CreditItem
    { 
        private string _creditText = "";
        private int _isLargeFont;
        private int _offSetX;
        private int _offSetY;
        
        #region Properties
        public int IsLargeFont
        {
            get { return _isLargeFont; }
            set { _isLargeFont = value; }
        }
        public string CreditText
        {
            get { return _creditText; }
            set { _creditText = value; }
        }
        public int OffSetX
        {
            get { return _offSetX; }
            set { _offSetX = value; }
        }        
        public int OffSetY
        {
            get { return _offSetY; }
            set { _offSetY = value; }
        }
        #endregion

        #region Contructors
        public CreditItem()
        { }
        #endregion
        #region Methods
        /// <summary>
        /// An empty array leaves every field at its default. Otherwise indices 0 to 3 are all read,
        /// so the array needs at least four entries. Null or empty entries keep the current value,
        /// except entry 0, which is parsed whenever it is non-null, so an empty flag makes
        /// int.Parse throw.
        /// </summary>
        public void Read(string[] data)
        {
            if (data.Count() > 0 && data[0] != null)
            {
                _isLargeFont = int.Parse(data[0]);
            }

            if (data.Count() > 0 && data[1] != null && !String.IsNullOrEmpty(data[1]))
            {
                _offSetX = int.Parse(data[1]);
            }

            if (data.Count() > 0 && data[2] != null && !String.IsNullOrEmpty(data[2]))
            {
                _offSetY = int.Parse(data[2]);
            }

            if (data.Count() > 0 && data[3] != null && !String.IsNullOrEmpty(data[3]))
            {
                _creditText = data[3];
            }
        }
        #endregion        
    }
    #endregion   
}
