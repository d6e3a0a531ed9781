/*
 * Bridges framework services to the project's interfaces and adds two helpers. Two thin adapters
 * forward to PersistentComponentState and AuthenticationStateProvider. NavigationService holds a
 * fixed route table, and ImageService turns stored image paths into CDN links through GetCDNLink.
 */
using System.Security.Claims;
using InterfaceService.Services.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using ZENRETIA2.Shared;

namespace TournamentDetails.Services
{
    /// <summary>
    /// The framework's PersistentComponentState behind the project's interface.
    /// </summary>
    public class PersistentComponentStateAdapter : IPersistentComponentState
    {
        private readonly PersistentComponentState _state;

        public PersistentComponentStateAdapter(PersistentComponentState state) => _state = state;

        public PersistingComponentStateSubscription RegisterOnPersisting(Func<Task> callback) => _state.RegisterOnPersisting(callback);

        public bool TryTakeFromJson<T>(string key, out T instance) => _state.TryTakeFromJson(key, out instance);

        public void PersistAsJson<T>(string key, T instance) => _state.PersistAsJson(key, instance);
    }

    /// <summary>
    /// The framework's AuthenticationStateProvider: whether the user is signed in, and the e-mail claim.
    /// </summary>
    public class AuthenticationStateProviderAdapter : IAuthenticationStateProvider
    {
        private readonly AuthenticationStateProvider _provider;

        public AuthenticationStateProviderAdapter(AuthenticationStateProvider provider) => _provider = provider;

        public async Task<(bool, string)> GetAuthenticationStateAsync()
        {
            var user = (await _provider.GetAuthenticationStateAsync()).User;
            // Item1 is false when there is no identity or the identity is not authenticated. Item2
            // is null whenever there is no e-mail claim, even for a signed-in user.
            return (user.Identity?.IsAuthenticated == true, user.FindFirst(ClaimTypes.Email)?.Value);
        }
    }

    public class NavigationService : INavigationService
    {
        public IReadOnlyDictionary<string, string> Routes { get; } = new Dictionary<string, string> { ["login"] = "/login" };
    }

    public class ImageService : IImageService
    {
        public const string DefaultAvatar = "/Competitor/User-Defaul.png";

        /// <summary>
        /// A blank path gives "" here, whereas DecodeFileAvatarUrl gives DefaultAvatar instead. For
        /// example, "/a.png" becomes CdnRoot plus "a.png", and an absolute URL passes through
        /// unchanged.
        /// </summary>
        public string DecodeFileBlogUrl(string url) => url.GetCDNLink();

        public string DecodeFileAvatarUrl(string url) => string.IsNullOrWhiteSpace(url) ? DefaultAvatar : url.GetCDNLink();
    }
}
