/*
 * Pairs a TrailerPlacementMethod value with a display name; both are set by the constructor and
 * can be changed later through the properties.
 */
namespace MediaPlanner.ObjectModel
{
	public class PlacementMethod
	{
        private TrailerPlacementMethod method;
        private string name;

        public PlacementMethod(TrailerPlacementMethod method, string name)
        {
            this.method = method;
            this.name = name;
        }

        public TrailerPlacementMethod Method
        {
            get { return this.method; }
            set { this.method = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
    }
}
