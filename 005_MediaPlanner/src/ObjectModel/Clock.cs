/*
 * A named entity whose id must be given at construction.
 */
namespace MediaPlanner.ObjectModel
{
	public class Clock : BusinessEntity
	{
		private string name;

		public Clock(int id) : base(id)
		{
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}
	}
}
