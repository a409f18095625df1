using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.AlvoTo
{
    /// <summary>
    /// Reaches a form's designer controls by their field names, as a person reaches them on screen.
    /// </summary>
    internal static class FormControls
    {
        public static T Get<T>(Form form, string name) where T : Control
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        public static void Type(Form form, string name, string text)
        {
            Get<Control>(form, name).Text = text;
        }

        public static void Click(Form form, string name)
        {
            Get<Button>(form, name).PerformClick();
        }
    }

    /// <summary>
    /// Mono's Windows Forms takes one window-making test at a time.
    /// </summary>
    [CollectionDefinition("Windows", DisableParallelization = true)]
    public class WindowsCollection
    {
    }
}
