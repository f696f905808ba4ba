namespace Solrovan.Actions
{
    /// <summary>
    /// Marks settings that carry mail notification of an action's result (addresses, subject and
    /// body templates); the scheduler's TaskSettings implements it.
    /// </summary>
    public interface IMailNotify
    {
    }
}
