/*
 * Declares what a parser identified by a Guid must offer: checking whether it supports a window,
 * reading a UI element and its text from it, and creating, saving, loading or deleting profiles
 * under a path.
 */
using PatientBridge.Contracts.Objects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PatientBridge.Contracts.Interfaces
{
    public interface IProvideUiElement
    {
        Guid ParserId { get; }
        bool CanProvide(WindowInfo windowInfo);

        Task<IUiElement> GetUiElementAsync(WindowInfo windowInfo);

        string GetUiElementText(IUiElement uiElement, WindowInfo windowInfo);

        bool SaveProfile(string path, Profile profile);

        List<Profile> LoadProfiles(string path);

        Profile CreateProfile(string profileName);

        bool DeleteProfile(string path, Profile profile);
    }
}
