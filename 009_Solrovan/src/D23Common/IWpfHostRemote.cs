/*
 * Contract with one parameterless method that implementers provide to toggle full-screen display.
 */
namespace D23Common
{
    public interface IWpfHostRemote
    {
        void ToggleFullScreen();
    }
}
