/*
 * Carries a window's id, title and class name as strings, which cannot change after construction
 * because the setters are private.
 */
namespace PatientBridge.Contracts.Objects
{
    public class WindowInfo
    {
        public WindowInfo(string id, string title, string className)
        {
            Id = id;
            Title = title;
            ClassName = className;
        }

        public string Id { get; private set; }
        public string Title { get; private set; }
        public string ClassName { get; private set; }
    }
}
