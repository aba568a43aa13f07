/*
 * Holds MyGroup items in a list built on CollectionBase, adding and removing them by reference.
 */
using System.Collections.Generic;

namespace RegexTester
{
    public class MyGroupCollection : System.Collections.CollectionBase
    {
        public MyGroupCollection()
        {


        }
        public void Add(MyGroup Group)
        {

            this.List.Add(Group);
        }

        public void Remove(MyGroup value)
        {

            this.List.Remove(value);
        }
        /// <summary>
        /// Private, so only this class can read or replace items by index.
        /// </summary>
        private RegexTester.MyGroup this[int index]
        {

            get
            {
                return (RegexTester.MyGroup) this.List[index];
            }

            set
            {
                this.List[index] = value;
            }
        }

    }
}
