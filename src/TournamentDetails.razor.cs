using Blazored.LocalStorage;
using YGOVN2.Shared.Commons;
using YGOVN2.Shared.DataExchange.Tournament;
using YGOVN2.Shared.Exceptions;
using Majorsoft.Blazor.Components.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;
using Radzen;
using Shared.Components;
using Shared.Components.Loading;
using Shared.Components.Notification;
using System;
using Shared.Components.SetnodeSearch;
using System.Net.Http.Json;
using YGOVN2.Shared.DataModels;
using YGOVN2.Shared.DataExchange.Client;
using System.Linq.Expressions;

namespace TournamentDetails;

public partial class TournamentDetails : ComponentBase, IDisposable
{
    /// <summary>
    /// Page metadata: title, description, keywords and image.
    /// </summary>
    public string Title;
    public string Description;
    public string Keywords;
    public string Image;

    private bool _modalAnimate = true;
    ModalDialog _dialog;
    ModalDialog _teamRegisterDialog;
    public bool OpenSelectTeam;
    public bool IsMetaDuelist = false;

    public bool IsLoadingTeam = false;
    public bool IsLoadingRegisterTeam = false;
    public bool IsLoadingJoinTeam = false;
    public bool IsDownloading = false;
    public bool IsLoadingYDK = false;
    public bool IsLoadingEDOPro = false;

    public int ReUsedTotalPage = 0;
    /// <summary>
    /// Reused-deck paging starts at page 1, while the total stays 0 until a count is known.
    /// </summary>
    public int ReUsedCurrentPage = 1;
    public bool IsLoadingReUsedDeck = false;

    /// <summary>
    /// Starts true so the page shows its loading state before the first data arrives.
    /// </summary>
    public bool IsLoading = true;
    /// <summary>
    /// The subscription keeps a callback registered with PersistentComponentState until it is
    /// disposed, so it should stay tied to this component's Dispose.
    /// </summary>
    private PersistingComponentStateSubscription persistingSubscription;

    public AuthenticationState authentication;

    public bool IsOpenDeckEditor;
    public bool SideDeck;


}
