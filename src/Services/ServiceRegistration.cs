/*
 * Registers everything the tournament pages inject. The two framework adapters are scoped, which
 * under interactive server rendering means one per circuit. All the other services are singletons,
 * and the data services all share one BackendStore.
 */
using Backend;
using InterfaceService.Services;
using InterfaceService.Services.Common;
using Radzen;

namespace TournamentDetails.Services
{
    public static class ServiceRegistration
    {
        /// <summary>
        /// Registers the services the pages inject; the start and the tests both call it.
        /// </summary>
        public static IServiceCollection AddTournamentDetails(this IServiceCollection services)
        {
            services.AddRadzenComponents();
            services.AddScoped<IPersistentComponentState, PersistentComponentStateAdapter>();
            services.AddScoped<IAuthenticationStateProvider, AuthenticationStateProviderAdapter>();
            services.AddSingleton<INavigationService, NavigationService>();
            services.AddSingleton<IImageService, ImageService>();
            // The factory runs on first resolution, so BackendStore.Load is called once and every
            // data service below receives that same instance.
            services.AddSingleton(_ => BackendStore.Load());
            services.AddSingleton<ITournamentService, TournamentService>();
            services.AddSingleton<IDeckService, DeckService>();
            services.AddSingleton<ICardService, CardService>();
            // Each AddSingleton line creates its own instance, so this CardService is a second
            // object alongside the one registered for ICardService. The same holds for the two
            // ArchetypeService registrations.
            services.AddSingleton<ICardSuggestionService, CardService>();
            services.AddSingleton<IArchetypeService, ArchetypeService>();
            services.AddSingleton<ICharacterService, ArchetypeService>();
            services.AddSingleton<IUserService, UserService>();
            services.AddSingleton<IGameplayService, GameplayService>();
            services.AddSingleton<IGeneralService, GeneralService>();
            return services;
        }
    }
}
