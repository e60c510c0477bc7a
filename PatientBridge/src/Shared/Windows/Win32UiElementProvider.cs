/*
 * Lets the user pick a control in a running window and later reads that control's text. A control
 * is identified by its window class plus its position among the window's children of that class.
 * The window is found again by class name alone, so WindowInfo.ClassName must be the same when
 * picking and when reading. Profiles are written as indented JSON, one file per Id. Loading keeps
 * only files whose ParserId matches this provider, so several providers can share one folder.
 */
using Newtonsoft.Json;
using PatientBridge.Contracts.Interfaces;
using PatientBridge.Contracts.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PatientBridge.Shared.Windows
{
    /// <summary>
    /// Reads the Win32 controls of another program's window; its profiles are saved as one JSON
    /// file each, named by the profile's Id.
    /// </summary>
    public class Win32UiElementProvider : IProvideUiElement
    {
        /// <summary>
        /// The same settings are used for writing and reading, so the type name written for a
        /// Win32Profile or Win32UiElement is read back into that class.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            // Keeps the concrete types behind Profile and the IUiElement properties.
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Formatting.Indented
        };

        public Guid ParserId
        {
            get { return new Guid("fb074a49-3c2e-4c94-86ce-3bb861e4d293"); }
        }

        public bool CanProvide(WindowInfo windowInfo)
        {
            // True while some top-level window of the profile's class exists; FindWindow with a
            // null title matches any title.
            return NativeMethods.FindWindow(windowInfo.ClassName, null) != IntPtr.Zero;
        }

        public async Task<IUiElement> GetUiElementAsync(WindowInfo windowInfo)
        {
            var point = await NativeMethods.WaitForLeftClickAsync();
            var control = NativeMethods.WindowFromPoint(point);
            var window = NativeMethods.GetTopLevelWindow(control);

            // Null when the click lands on the window itself rather than on a child control, or on
            // a window of another class.
            if (control == window || NativeMethods.GetWindowClassName(window) != windowInfo.ClassName)
            {
                return null;
            }

            var className = NativeMethods.GetWindowClassName(control);
            // Index comes from GetChildWindows filtered by class. If the control is not in that
            // list, IndexOf gives -1, and GetUiElementText later answers that with null.
            return new Win32UiElement
            {
                ClassName = className,
                Index = NativeMethods.GetChildWindows(window, className).IndexOf(control)
            };
        }

        public string GetUiElementText(IUiElement uiElement, WindowInfo windowInfo)
        {
            var element = (Win32UiElement)uiElement;
            var window = NativeMethods.FindWindow(windowInfo.ClassName, null);
            if (window == IntPtr.Zero)
            {
                return null;
            }

            var controls = NativeMethods.GetChildWindows(window, element.ClassName);
            // Example: Index 2 needs at least three controls of that class; with only two, the
            // text is null.
            if (element.Index < 0 || element.Index >= controls.Count)
            {
                return null;
            }

            return NativeMethods.GetControlText(controls[element.Index]);
        }

        public bool SaveProfile(string path, Profile profile)
        {
            try
            {
                Directory.CreateDirectory(path);
                // Serialized as Profile so that TypeNameHandling.Auto writes the concrete type.
                // The same Id always maps to the same file, so saving again overwrites it. Only IO
                // and access errors are turned into false.
                File.WriteAllText(ProfileFile(path, profile), JsonConvert.SerializeObject(profile, typeof(Profile), JsonSettings));
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        public List<Profile> LoadProfiles(string path)
        {
            if (!Directory.Exists(path))
            {
                return new List<Profile>();
            }

            return Directory.GetFiles(path, "*.json")
                .Select(file => JsonConvert.DeserializeObject<Profile>(File.ReadAllText(file), JsonSettings))
                .Where(profile => profile.ParserId == ParserId)
                .ToList();
        }

        public Profile CreateProfile(string profileName)
        {
            return new Win32Profile { ParserId = ParserId, ProfileName = profileName, Id = Guid.NewGuid() };
        }

        public bool DeleteProfile(string path, Profile profile)
        {
            var file = ProfileFile(path, profile);
            if (File.Exists(file))
            {
                File.Delete(file);
            }

            // Also true when no file existed, since the result only tells whether the file is
            // gone.
            return !File.Exists(file);
        }

        private static string ProfileFile(string path, Profile profile)
        {
            return Path.Combine(path, profile.Id + ".json");
        }
    }
}
