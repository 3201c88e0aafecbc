/*
 * A list of bands indexed by BandKind, where the enum value is the list position. Reading or
 * writing any kind first appends bands, each built with the kind that matches its position, until
 * that position exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Elements
{
    public class BandCollection : List<Band>
    {
        private void CheckBandIndex(int index)
        { 
            while (this.Count <= index)
            {
                this.Add(new Band((BandKind)this.Count));
            }
           
        }

        internal Band this[BandKind bandKind]
        {
            get
            { 
                int index =(int)bandKind;
                CheckBandIndex(index);
                // Reading also stamps the requested kind onto the stored band, which corrects a
                // band placed there through the setter.
                base[index].BandKind = bandKind;
                return base[index];
            }
            set 
            {
                int index = (int)bandKind;
                CheckBandIndex(index);
                base[index] = value;
            }

        }
    }
}
