/*
 * A user group entity with a settable name and an optional string key; it reports whether it is
 * the sales, chief or traffic managers group by comparing that key with three fixed codes.
 */
namespace MediaPlanner.ObjectModel
{
  public class UserGroup : BusinessEntity
  {
    private const string SalesManagersGroupId = "saleman";
    private const string ChiefManagersGroupId = "chifman";
    private const string TrafficManagersGroupId = "trafman";

    /// <summary>
    /// Only the two-argument constructor sets this, so groups built any other way keep null and
    /// fail every group check.
    /// </summary>
    private readonly string stringId;

    private string name;

    #region Constructors

    public UserGroup()
    {
    }

    public UserGroup(int id) : this(id, null)
    {
    }

    public UserGroup(int id, string stringId) : base(id)
    {
      this.stringId = stringId;
    }

    #endregion

    #region Public Members

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public bool IsSaleManagersGroup()
    {
      // The string == comparison is case-sensitive.
      return stringId == SalesManagersGroupId;
    }

    public bool IsChiefManagersGroup()
    {
      return stringId == ChiefManagersGroupId;
    }

    public bool IsTrafficManagersGroup()
    {
      return stringId == TrafficManagersGroupId;
    }

    #endregion
  }
}
