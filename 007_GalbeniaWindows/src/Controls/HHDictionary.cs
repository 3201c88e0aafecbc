/*
 * Dictionary wrapper whose indexer adds a new T2 for any missing key, so a read never throws for
 * an unknown key; the new() constraint is what allows this. The backing dictionary is static, so
 * all instances with the same type arguments share one store.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    public class HHDictionary<T1,T2> where  T2:new()  //一定要加new
    {
        public static IDictionary<T1, T2> d = new Dictionary<T1, T2>();
        public T2 this[T1 index]
        {
            get
            {
                if (!d.ContainsKey(index))
                {
                    T2 o = new T2();
                    d.Add(index, o);
                }
               
                return d[index];
            }
            set
            {
                if (!d.ContainsKey(index))
                {
                    T2 o = new T2();
                    d.Add(index, o);
                }
                // The setter adds a blank entry first and then replaces it, so the result matches
                // a plain assignment.
                d[index] = value; 
            }
        }
    }
}
