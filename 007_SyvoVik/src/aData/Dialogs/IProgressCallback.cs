/*
 * Declares a progress reporting contract to begin, set the range, stage, text or title, step or
 * increment, and end, and it exposes a read-only IsAborting flag.
 */
namespace SyvoVik.aData.Dialogs
{
    
    public interface IProgressCallback
    {
        void Begin(int minimum, int maximum);
        void Begin();
        void End();
        void Increment(int val);
        void SetMarquee(bool flag);
        void SetRange(int minimum, int maximum);
        void SetStageTo(int val);
        void SetText(string text);
        void SetTitle(string text);
        void StepTo(int val);
        bool IsAborting { get; }
    }

}
