/*
 * Declares the service contracts the pages inject for error reporting, image URLs, named routes,
 * state kept across prerendering, and sign-in state. Adapters.cs implements the state and sign-in
 * contracts over the framework's PersistentComponentState and AuthenticationStateProvider.
 */
using Microsoft.AspNetCore.Components;

namespace InterfaceService.Services.Common
{
    public interface IGeneralService
    {
        Task SendErrorMessageMessage(string message);
    }

    public interface IImageService
    {
        string DecodeFileBlogUrl(string url);
        string DecodeFileAvatarUrl(string url);
    }

    public interface INavigationService
    {
        /// <summary>
        /// Maps a route name to its path. NavigationService holds only "login".
        /// </summary>
        IReadOnlyDictionary<string, string> Routes { get; }
    }

    public interface IPersistentComponentState
    {
        PersistingComponentStateSubscription RegisterOnPersisting(Func<Task> callback);
        bool TryTakeFromJson<T>(string key, out T instance);
        void PersistAsJson<T>(string key, T instance);
    }

    /// <summary>
    /// Item1: the user is signed in; Item2: the user's e-mail.
    /// </summary>
    public interface IAuthenticationStateProvider
    {
        Task<(bool, string)> GetAuthenticationStateAsync();
    }
}
