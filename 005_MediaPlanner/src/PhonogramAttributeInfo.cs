/*
 * Wraps a PhonogramAttribute and exposes its Name and Id for reading. It adds a CheckConflicts
 * flag, false by default, that is stored only in this wrapper.
 */
using MediaPlanner.ObjectModel;

namespace MediaPlanner
{
	public class PhonogramAttributeInfo
	{
        private readonly PhonogramAttribute attribute;
        private bool checkConflicts;

        public PhonogramAttributeInfo(PhonogramAttribute attribute)
        {
            this.attribute = attribute;
        }

        public string Name { get { return this.attribute.Name;} }
        public int Id { get { return this.attribute.Id; } }

        public bool CheckConflicts { 
            get { return this.checkConflicts; } 
            set { checkConflicts= value; }
        }
    }

}
