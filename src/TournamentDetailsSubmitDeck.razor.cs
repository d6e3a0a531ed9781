/*
 * Blazor page for submitting a deck to a tournament. It loads the tournament details from
 * persisted component state when both saved entries are present, and from the services otherwise.
 * It renders a header, a status and rules block and a card-detail modal. Once the deck editor is
 * opened, it also shows either a card picker for building a deck or a paged list of earlier decks
 * to reuse. Rendering is built by hand with RenderTreeBuilder, and each helper sits in its own
 * region so its sequence numbers can restart at zero. Editor state lives in shared fields, and
 * every save path ends by calling GetNewData to refresh the page data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using InterfaceService.Services;
using InterfaceService.Services.Common;
using Majorsoft.Blazor.Components.Loading;
using Majorsoft.Blazor.Components.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using ShareComponent.Shared;
using ShareLoading;
using ZENRETIA2.Shared;
using gRPCService = ZENRETIA2.Shared.gRPCService;

namespace TournamentDetails;

using ZENRETIA2.Shared.Extension;

/// <summary>
/// Route values: id is constrained to an integer, while gameplay and slug are free text that the
/// page reuses when it builds links back to the details and statistics pages.
/// </summary>
[Route("/gameplay/{gameplay}/tournament/submit-deck/{id:int}/{slug}")]
public class TournamentDetailsSubmitDeck : ComponentBase, IDisposable
{
    /// <summary>
    /// Border and dark background shared by the editor's card groups and by the reused-deck main
    /// and extra boxes. The side box in RenderReUsedDeck repeats these colours inline with
    /// different padding.
    /// </summary>
    private const string DeckBoxStyle = "border: 1px solid #1c3662; background-color: #020e1a; padding: 0 5px;";
    /// <summary>
    /// The negative top margin pulls each card tile up over the previous row. It is used for
    /// grouped extra and side cards in the reused-deck view.
    /// </summary>
    private const string OverlappedCardStyle = "margin-top: -17px; padding-left: 2px; padding-right: 2px;";

    /// <summary>
    /// Carries tournamentDetailsPage and CurrentGameplay across the persisting step, under the keys
    /// written in Persist and read back in OnParametersSetAsync.
    /// </summary>
    [Inject] private IPersistentComponentState ApplicationState { get; set; }
    /// <summary>
    /// GetAuthenticationStateAsync on this provider returns a tuple. GetNewData reads Item1 as the
    /// logged-in flag and Item2 as the email.
    /// </summary>
    [Inject] private IAuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject] private ICharacterService _characterService { get; set; }
    [Inject] private ICardService _cardService { get; set; }
    [Inject] private IArchetypeService _archetypeService { get; set; }
    [Inject] private IDeckService _deckService { get; set; }
    [Inject] private ICardSuggestionService _cardSuggestionService { get; set; }
    [Inject] private IUserService _userService { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ITournamentService _tournamentService { get; set; }
    [Inject] private IImageService _imageService { get; set; }
    [Inject] private IGameplayService _gameplayService { get; set; }
    [Inject] private INavigationService _navs { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    /// <summary>
    /// Modal settings passed as they are to the ModalDialog in RenderCardModal.
    /// </summary>
    private double _overlayOpacity = 0.3;
    private double _modalWitdth = 800;
    private bool _modalCloseOnClick = true;
    private bool _modalCloseOnEsc = true;
    private bool _modalFocus = true;
    private bool _modalCentered = true;
    private bool _modalShowClose = true;
    /// <summary>
    /// Signed-in user. GetNewData fills it from the auth state only while Email is empty. The save
    /// methods read Id, Email and DeckCount from it and raise DeckCount after each new deck.
    /// </summary>
    public CustomUser User { get; set; } = new();
    /// <summary>
    /// Gameplay named by the route. Its Slug selects the rush-duel or standard card services and
    /// the duel-links display, and its MainDeck, ExtraDeck, SideDeck and MinDeck values cap and
    /// validate deck sizes.
    /// </summary>
    public gRPCService.GameplayTypeV2 CurrentGameplay { get; set; } = new();
    /// <summary>
    /// Card shown in the modal; OpenModal sets it just before opening the dialog.
    /// </summary>
    public Card currentCard = new();
    /// <summary>
    /// Page metadata passed to YGOTitle and MetaData. GetData first sets it to placeholder text
    /// from the route and rebuilds it once the tournament is loaded.
    /// </summary>
    public String Title;
    public String Description;
    public String Keywords;
    public String Image;
    /// <summary>
    /// Label texts chosen by language in OnParametersSetAsync. LoadingText feeds every loading
    /// button and import spinner, while SelectText and SelelectedText label the reuse-deck buttons.
    /// </summary>
    public string LoadingText = "";
    public string SelectText = "";

    public string SelelectedText = "";

    private bool _modalAnimate;
    /// <summary>
    /// Captured by AddComponentReferenceCapture in RenderCardModal, so it is only set after the
    /// first render. OpenModal and CloseModal call it.
    /// </summary>
    private ModalDialog _dialog;
    /// <summary>
    /// True when StringExtension.IsMetaDuelist accepts the current URI. Every visible text then
    /// takes its English branch instead of the Vietnamese one.
    /// </summary>
    public bool IsMetaDuelist = false;
    /// <summary>
    /// Byte limit passed to OpenReadStream in both import handlers. A file larger than this makes
    /// the stream throw instead of being read.
    /// </summary>
    private int maxFileSize = 3456000;
    /// <summary>
    /// Spinner flags for the two import labels. Each handler sets its flag before reading and
    /// clears it after the cards are added.
    /// </summary>
    public bool IsLoadingYDK = false;
    public bool IsLoadingEDOPro = false;

    /// <summary>
    /// The tournament id sent in every TournamentRequest.
    /// </summary>
    [Parameter] public int id { get; set; }
    [Parameter] public string slug { get; set; }
    /// <summary>
    /// Route slug of the gameplay. GetData passes it to GetSingleGameplay and also uses it in the
    /// placeholder metadata.
    /// </summary>
    [Parameter] public string gameplay { get; set; }
    /// <summary>
    /// Query-string flag copied into TournamentRequest.CanRegisterDirectly; it stays null when the
    /// query has no value.
    /// </summary>
    [SupplyParameterFromQuery] [Parameter] public bool? FromQrCode { get; set; }

    /// <summary>
    /// Handle for the Persist callback. It is replaced on every parameter set and disposed in
    /// Dispose.
    /// </summary>
    private PersistingComponentStateSubscription persistingSubscription;

    /// <summary>
    /// Tournament and its type, both taken from tournamentDetailsPage after each load. A
    /// currentItem Id of zero keeps the page body from rendering.
    /// </summary>
    public Tournaments currentItem = new();
    public TournamentsType TournamentType = new();
    /// <summary>
    /// Server answer for this tournament and user. It carries the registration flags, the Duelist
    /// record and the submitted deck id that choose which buttons appear.
    /// </summary>
    public TournamentDetailsPage tournamentDetailsPage { get; set; } = new();
    /// <summary>
    /// Reuse view data. ReUsedAllItem holds every old deck newest first, ReUseditemList holds the
    /// slice for the current page, and ReUsedAllCardList holds the cards those decks reference,
    /// looked up by CardId when each deck is drawn.
    /// </summary>
    public List<Deck> ReUsedAllItem = new();
    public List<Deck> ReUseditemList = new();
    public List<Card> ReUsedAllCardList = new();
    /// <summary>
    /// Decks per reuse page, used by GoToPage and ReUseOldDeck when slicing. Example: 15 decks give
    /// pages of 7, 7 and 1.
    /// </summary>
    public int ReUsedPageSize = 7;
    public int ReUsedTotalPage;
    public int ReUsedCurrentPage;
    public bool IsLoadingReUsedDeck = false;
    /// <summary>
    /// True shows the card picker and the create/save buttons; false shows the reuse list.
    /// ReUseOldDeck flips it, and SelectReUseDeck sets it back to true.
    /// </summary>
    public bool NotReUsedDeck = true;
    public bool IsLoading;
    /// <summary>
    /// Opens the editor region. EditTournamentDeck or CreateNewDeck sets it, and a successful save
    /// clears it.
    /// </summary>
    public bool IsOpenDeckEditor;
    /// <summary>
    /// Bound to the Main/Side select bar. When true, clicks in the card grid go to
    /// SideDeckCardList. The import handlers also set it per card while adding.
    /// </summary>
    public bool SideDeck;
    /// <summary>
    /// Deck being edited or created. Its archetype and skill ids are bound to the dropdowns, and
    /// its card id lists are filled from CurrentCardList and SideDeckCardList on save.
    /// </summary>
    public Deck currentDeck = new();
    /// <summary>
    /// AllCardList is the clickable search grid. CurrentCardList holds main and extra cards
    /// together, one element per copy, and CardExtension splits them for display.
    /// </summary>
    public List<Card> AllCardList = new();
    public List<Card> CurrentCardList = new();
    /// <summary>
    /// Side cards of the deck being built, one element per copy; the side group's count label shows
    /// its plain length.
    /// </summary>
    public List<Card> SideDeckCardList = new();
    public List<gRPCService.GameplayTypeV2> GameplayList = new();
    /// <summary>
    /// Dropdown sources for archetype and skill. Each dropdown appears only when its list holds
    /// more than one item.
    /// </summary>
    public List<DeckArchetype> DeckArchetypeList = new();
    public List<CharacterSkill> CharacterSkillList = new();
    /// <summary>
    /// Autocomplete suggestions filled by OnLoadData; searchModel holds the text bound to the same
    /// autocomplete.
    /// </summary>
    public List<CardSuggestion> cardSuggestions = new();
    public Search searchModel = new();
    public RegisterTournamentModel RegisterModel = new();
    public RegisterTeamTournamentModel TeamRegisterModel = new();

    /// <summary>
    /// Metadata components render first on every pass. After them comes either a spinner while
    /// loading or, once a tournament with a nonzero Id is loaded, the header, the optional editor
    /// and the info block. The card modal is rendered outside both branches, so _dialog is captured
    /// whatever state the page is in.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<YGOTitle>(0);
        builder.AddAttribute(1, "Title", Title);
        builder.CloseComponent();
        builder.OpenComponent<MetaData>(2);
        builder.AddAttribute(3, "Title", Title);
        builder.AddAttribute(4, "Description", Description);
        builder.AddAttribute(5, "Keywords", Keywords);
        builder.AddAttribute(6, "Image", Image);
        builder.CloseComponent();
        if (IsLoading)
        {
            builder.OpenComponent<Loadding>(7);
            builder.CloseComponent();
        }
        else if ((currentItem?.Id ?? 0) != 0)
        {
            builder.OpenRegion(8);
            RenderTournamentHeader(builder);
            builder.CloseRegion();
            if (IsOpenDeckEditor)
            {
                builder.OpenRegion(9);
                RenderDeckEditor(builder);
                builder.CloseRegion();
            }

            builder.OpenRegion(10);
            RenderTournamentInfo(builder);
            builder.CloseRegion();
        }

        builder.OpenRegion(11);
        RenderCardModal(builder);
        builder.CloseRegion();
    }

    /// <summary>
    /// Draws the banner image and title and the creator line. For tournaments where IsNotTest is
    /// set, it adds an AuthorizeView that chooses the action buttons or a login link.
    /// </summary>
    private void RenderTournamentHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container-fluid");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row pt-2 mt-5 mx-n2");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "col-12");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "row");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-md text-center");
        builder.OpenElement(10, "img");
        // The image path passes through GetCDNLink before DecodeFileBlogUrl. The avatar below does
        // the same with DecodeFileAvatarUrl, which gets null when the tournament has no creator.
        builder.AddAttribute(11, "src", _imageService.DecodeFileBlogUrl(ImageExtension.GetCDNLink(currentItem.Image)));
        builder.AddAttribute(12, "class", "img-fluid");
        builder.AddAttribute(13, "alt", TournamentType.Name + " " + currentItem.Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "row mt-2");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "col-md text-center");
        builder.OpenElement(18, "h2");
        builder.AddContent(19, TournamentType.Name);
        builder.AddContent(20, " ");
        builder.AddContent(21, currentItem.Name);
        builder.CloseElement();
        builder.OpenElement(22, "p");
        builder.AddAttribute(23, "class", "mt-2");
        builder.AddAttribute(24, "style", "text-align: right;");
        builder.AddContent(25, IsMetaDuelist ? "Created By:" : "Được tạo bởi:");
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "blog-entry-author-ava");
        builder.OpenElement(28, "img");
        var creator = currentItem.CustomUser;
        builder.AddAttribute(29, "src",
            _imageService.DecodeFileAvatarUrl(creator == null ? null : ImageExtension.GetCDNLink(creator.Image)));
        builder.AddAttribute(30, "alt", creator?.ShowName);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddContent(31, creator?.ShowName);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Only tournaments with IsNotTest set show the registration actions.
        if (currentItem.IsNotTest)
        {
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "row mt-2");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-12");
            builder.OpenComponent<AuthorizeView>(36);
            builder.AddAttribute(37, "Authorizing", (RenderFragment)(authorizing =>
            {
                authorizing.OpenComponent<Loadding>(0);
                authorizing.CloseComponent();
            }));
            // The method groups RenderRegisteredActions and RenderLoginLink convert to
            // RenderFragment, so each auth state renders one of them. The AuthenticationState
            // context is not used by either.
            builder.AddAttribute(38, "Authorized",
                (RenderFragment<AuthenticationState>)(context => RenderRegisteredActions));
            builder.AddAttribute(39, "NotAuthorized",
                (RenderFragment<AuthenticationState>)(context => RenderLoginLink));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Three outcomes. A registered user in a tournament that takes deck submissions gets Edit when
    /// IsCreateAbleCount is true and Submit otherwise, and gets nothing when NotSubmitDeck is set.
    /// An unregistered user sees a notice and a link to the details page when
    /// CanSubmitDeckFromQrCode is false, and nothing when it is true.
    /// </summary>
    private void RenderRegisteredActions(RenderTreeBuilder builder)
    {
        if (tournamentDetailsPage.IsUserRegistered)
        {
            if (!currentItem.NotSubmitDeck)
            {
                if (tournamentDetailsPage.IsCreateAbleCount)
                {
                    // EditTournamentDeck loads the already submitted deck into the editor, while
                    // CreateNewDeck below starts an empty one.
                    RenderLoadingButton(builder, 0, "btn btn-warning m-1", null, EditTournamentDeck, "fas fa-inbox",
                        IsMetaDuelist ? "Edit submitted decks" : "Chỉnh sửa deck đã nộp");
                }
                else
                {
                    RenderLoadingButton(builder, 1, "btn btn-warning m-1", null, CreateNewDeck, "fas fa-inbox",
                        IsMetaDuelist ? "Submit your deck" : "Nộp deck để tham gia");
                }
            }
        }
        else if (!currentItem.CanSubmitDeckFromQrCode)
        {
            builder.OpenElement(2, "h3");
            builder.AddContent(3,
                IsMetaDuelist
                    ? "The tournament does not support registration by QR code."
                    : "Giải không hổ trợ đăng kí bằng mã QR.");
            builder.CloseElement();
            builder.OpenElement(4, "h6");
            builder.AddContent(5,
                IsMetaDuelist
                    ? "Please register by visiting the tournament page below."
                    : "Hãy đăng kí bằng cách vào trang tổ chức giải bên dưới.");
            builder.CloseElement();
            builder.OpenElement(6, "h6");
            builder.AddContent(7, "Link: ");
            builder.OpenElement(8, "a");
            // Link to the details page, built from the route's gameplay, id and slug.
            builder.AddAttribute(9, "href", "/gameplay/" + gameplay + "/tournament/details/" + id + "/" + slug);
            builder.AddContent(10, IsMetaDuelist ? "Register for the tournament" : "Đăng kí giải");
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    private void RenderLoginLink(RenderTreeBuilder builder)
    {
        var text = IsMetaDuelist ? "Login to register" : "Đăng nhập để đăng kí";
        if (NavigationManager.Uri.Contains("0.0.0.0"))
        {
            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "href", "/login");
            builder.AddAttribute(2, "class", "btn btn-info");
            builder.AddContent(3, text);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(4, "a");
            builder.AddAttribute(5, "target", "_parent");
            builder.AddAttribute(6, "href", _navs.Routes["login"]);
            builder.AddAttribute(7, "class", "btn btn-info");
            builder.AddContent(8, text);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Draws only its three wrappers unless UserExtension.IsValid(User) holds. With a valid user it
    /// adds hints, action buttons, the Main/Side selector, and then the card picker or the reuse
    /// list depending on NotReUsedDeck. The workSection anchor is added in every case.
    /// </summary>
    private void RenderDeckEditor(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container-fluid mt-2");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "col");
        if (UserExtension.IsValid(User))
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class",
                "d-none d-lg-flex justify-content-between align-items-center pt-lg-3 pb-4 pb-lg-5 mb-lg-3");
            builder.OpenElement(8, "h4");
            builder.AddAttribute(9, "class", "text-light mb-0");
            builder.AddContent(10, IsMetaDuelist ? "Create Deck" : "Tạo Deck");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "row mt-2");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-md-5");
            RenderHint(builder, 15,
                IsMetaDuelist
                    ? "Please select the Archetype of the Deck and Skill (If any)"
                    : "Bạn hãy chọn Archetype của Deck và Skill(Nếu có)");
            RenderHint(builder, 16,
                IsMetaDuelist
                    ? "You can select or deselect a card by clicking on it."
                    : "Bạn có thể chọn hoặc bỏ chọn 1 lá bài bằng cách ấn vào nó");
            builder.CloseElement();
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "col-md");
            RenderHint(builder, 19,
                IsMetaDuelist
                    ? "Once you have selected the cards you like, click the \"Create Deck\" button to create a deck."
                    : "Khi đã chọn được những lá bài ưng ý rồi, bạn hãy bấm vào nút \"Tạo Deck\" để tạo deck nhé.");
            RenderHint(builder, 20,
                IsMetaDuelist
                    ? "The created deck will be saved in the \"My Decks\" section of the Account Menu."
                    : "Deck được tạo sẽ được lưu ở phần \"Deck của tôi\" ở Menu tài khoản.");
            RenderHint(builder, 21,
                IsMetaDuelist
                    ? "You can also select Decks you have already submitted to reuse them."
                    : "Bạn cũng có thể chọn những Deck bạn đã từng nộp để sử dụng lại nó.");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "row");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "col-md");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "row");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-md");
            // Button choice in picker mode: when IsCreateAbleCount is true it renders Save
            // (EditDeck), otherwise Create (AddDeck), and both require NotSubmitDeck to be false.
            // Example: IsCreateAbleCount true with NotSubmitDeck true renders no save button at
            // all.
            if (NotReUsedDeck)
            {
                if (tournamentDetailsPage.IsCreateAbleCount)
                {
                    if (!currentItem.NotSubmitDeck)
                    {
                        RenderLoadingButton(builder, 30, "btn btn-primary", null, EditDeck, "ci-add-circle",
                            IsMetaDuelist ? "Save Deck" : "Lưu Deck");
                    }
                }
                else if (!currentItem.NotSubmitDeck)
                {
                    RenderLoadingButton(builder, 31, "btn btn-primary", null, AddDeck, "ci-add-circle",
                        IsMetaDuelist ? "Create Deck" : "Tạo Deck");
                }
            }

            // The toggle calls ReUseOldDeck in both states; only its icon and text follow
            // NotReUsedDeck.
            if (!currentItem.NotSubmitDeck)
            {
                if (NotReUsedDeck)
                {
                    RenderLoadingButton(builder, 32, "btn btn-success", "margin-left: 20px;", ReUseOldDeck,
                        "fas fa-recycle", IsMetaDuelist ? "Reuse old Decks" : "Sử dụng lại Deck cũ");
                }
                else
                {
                    RenderLoadingButton(builder, 33, "btn btn-success", "margin-left: 20px;", ReUseOldDeck,
                        "fas fa-plus-square", IsMetaDuelist ? "Create or edit decks" : "Tạo hoặc chỉnh sửa deck");
                }
            }

            builder.CloseElement();
            // The selector appears only in picker mode for tournaments that allow a side deck. Its
            // ValueChanged writes SideDeck, which AddCurrentCardFromCurrentDeck reads to pick the
            // target list.
            if (NotReUsedDeck && !tournamentDetailsPage.Tournaments.NoSideDeck)
            {
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "col-md-12 mt-3");
                builder.AddAttribute(36, "style", "text-align:right;");
                builder.OpenComponent<RadzenSelectBar<bool>>(37);
                builder.AddAttribute(38, "Value", SideDeck);
                builder.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SideDeck = value));
                // ValueExpression tells the Radzen input which field it is bound to; it points at
                // the same SideDeck property that ValueChanged writes.
                builder.AddAttribute(40, "ValueExpression", (Expression<Func<bool>>)(() => SideDeck));
                builder.AddAttribute(41, "Items", (RenderFragment)(items =>
                {
                    items.OpenComponent<RadzenSelectBarItem>(0);
                    items.AddAttribute(1, "Text", "Main Deck");
                    items.AddAttribute(2, "Value", (object)false);
                    items.CloseComponent();
                    items.OpenComponent<RadzenSelectBarItem>(3);
                    items.AddAttribute(4, "Text", "Side Deck");
                    items.AddAttribute(5, "Value", (object)true);
                    items.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(42, "<div class=\"col-md-1\"></div>\n<div class=\"col-md\"></div>");
            builder.CloseElement();

            if (NotReUsedDeck)
            {
                builder.OpenRegion(43);
                RenderCardPicker(builder);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenRegion(44);
                RenderReUsedDecks(builder);
                builder.CloseRegion();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(45, "<br id=\"workSection\">");
    }

    /// <summary>
    /// The region keeps the inner sequence numbers 0–2 local, so several hints called with
    /// different outer numbers can share them.
    /// </summary>
    private static void RenderHint(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "h6");
        builder.AddContent(1, "* ");
        builder.AddContent(2, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Left column: import labels, dropdowns, then the main, extra and side groups of the deck
    /// being built. Right column: the card search and a grid of AllCardList, where each click adds
    /// one copy through AddCurrentCardFromCurrentDeck.
    /// </summary>
    private void RenderCardPicker(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mt-2");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-md col-md-push");
        // Import labels appear only when more than one archetype is loaded, which is the same
        // condition as the archetype dropdown. With zero or one archetype, neither appears.
        if (DeckArchetypeList.Count > 1)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row mt-2");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col");
            RenderImportLabel(builder, 8, LoadFiles, ".ydk", IsLoadingYDK, "Import .YDK");
            RenderImportLabel(builder, 9, LoadFilesEdo, ".txt", IsLoadingEDOPro, "Import EDO Pro (.txt)");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row");
        if (DeckArchetypeList.Count > 1)
        {
            // The setter and expression lambdas write straight into currentDeck, so the chosen ids
            // are the ones AddDeck or EditDeck save.
            RenderPickerDropDown(builder, 12, "Archetype", IsMetaDuelist ? "Select Archetype..." : "Chọn Archetype...",
                DeckArchetypeList, currentDeck.DeckArchetypeId, value => currentDeck.DeckArchetypeId = value,
                () => currentDeck.DeckArchetypeId);
        }

        if (CharacterSkillList.Count > 1)
        {
            RenderPickerDropDown(builder, 13, "Skill", IsMetaDuelist ? "Select Skill..." : "Chọn Skill...",
                CharacterSkillList, currentDeck.CharacterSkillId, value => currentDeck.CharacterSkillId = value,
                () => currentDeck.CharacterSkillId);
        }

        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "row mb-4");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "col-md");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "row");
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "col-md");
        // The main group is drawn only when the list is non-empty. Its count label also needs
        // CardExtension.IsMainDeck to accept the list.
        if (CurrentCardList.Any())
        {
            if (CardExtension.IsMainDeck(CurrentCardList))
            {
                RenderDeckCount(builder, 22, "Main Deck (", CardExtension.CountMainDeck(CurrentCardList));
            }

            // Minus removes one copy from CurrentCardList. Plus adds through
            // AddCurrentCardFromCurrentMainDeck, which ignores the SideDeck toggle.
            RenderEditorCardGroup(builder, 23, "row mt-2 m-1 pt-2", CardExtension.GetMainDeckCards(CurrentCardList),
                removeCurrentCardFromCurrentDeck, AddCurrentCardFromCurrentMainDeck);
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "row mt-3");
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "col-md");
        // The extra group is called even when it has no cards; RenderEditorCardGroup then emits
        // only an empty region.
        if (CardExtension.IsExtraDeck(CurrentCardList))
        {
            RenderDeckCount(builder, 28, "Extra Deck (", CardExtension.CountExtraDeck(CurrentCardList));
        }

        RenderEditorCardGroup(builder, 29, "row m-1 pt-2", CardExtension.GetExtraDeckCards(CurrentCardList),
            removeCurrentCardFromCurrentDeck, AddCurrentCardFromCurrentMainDeck);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "row mt-3");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "col-md");
        // The side group's buttons edit SideDeckCardList directly.
        if (SideDeckCardList != null && SideDeckCardList.Any())
        {
            RenderDeckCount(builder, 34, "Side Deck (", SideDeckCardList.Count);
            RenderEditorCardGroup(builder, 35, "row m-1 pt-2", SideDeckCardList, removeCurrentCardFromSideDeck,
                AddSideCardFromCurrentDeck);
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(36,
            "<div class=\"col-md-1\" style=\"background-color: #ffab00; border-radius: 10px;\"></div>");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "col-md col-md-pull");
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "row");
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "col-md");
        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "input-group");
        builder.AddMarkupContent(45,
            "<i class=\"ci-search position-absolute start-0 translate-middle-y ms-3\" style=\"top:24px\"></i>");
        builder.OpenComponent<RadzenAutoComplete>(46);
        builder.AddAttribute(47, "Placeholder", IsMetaDuelist ? "Search for cards..." : "Tìm lá bài..");
        builder.AddAttribute(48, "Data", cardSuggestions);
        builder.AddAttribute(49, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
        builder.AddAttribute(50, "TextProperty", "Name");
        // LoadData fires with the typed filter after the FilterDelay and refreshes
        // cardSuggestions. Change fires when a value is picked and replaces the grid through
        // OnChangeSelectCurrentCard.
        builder.AddAttribute(51, "LoadData", EventCallback.Factory.Create<LoadDataArgs>(this, OnLoadData));
        builder.AddAttribute(52, "FilterOperator", StringFilterOperator.Contains);
        builder.AddAttribute(53, "FilterDelay", 1000);
        builder.AddAttribute(54, "class", "form-control");
        builder.AddAttribute(55, "Style",
            "margin-bottom:14px;width:100%;line-height: 0.5;padding: 0.3rem 0rem;border-radius: 5px;margin-left:0px;margin-right:0px;font-size:14px");
        builder.AddAttribute(56, "Change",
            EventCallback.Factory.Create<object>(this, args => OnChangeSelectCurrentCard(args)));
        builder.AddAttribute(57, "Value", searchModel.SearchString);
        builder.AddAttribute(58, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => searchModel.SearchString = value));
        builder.AddAttribute(59, "ValueExpression", (Expression<Func<string>>)(() => searchModel.SearchString));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(60, "p");
        builder.AddContent(61,
            IsMetaDuelist ? "Click on the card you want to add to the deck" : "Hãy bấm vào lá bài bạn muốn thêm vào deck");
        builder.CloseElement();

        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "row mt-2 m-1");
        builder.AddAttribute(64, "style", " overflow: scroll; max-height: 75vh;");
        // Each tile's lambda captures the foreach variable, which is a fresh variable per
        // iteration, so a click adds that tile's own card.
        foreach (var card in AllCardList)
        {
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "col-sm-2 col-3 text-center");
            builder.AddAttribute(67, "onclick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => AddCurrentCardFromCurrentDeck(card)));
            builder.AddAttribute(68, "style", "margin-top: 10px; padding-left: 5px; padding-right: 5px;");
            builder.OpenComponent<CardImage>(69);
            builder.AddAttribute(70, "src", ImageExtension.GetCDNLink(card.Image));
            builder.AddAttribute(71, "alt", card.Name);
            builder.AddAttribute(72, "NoLazyLoad", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The InputFile sits inside the label, so clicking anywhere on the label opens the file
    /// dialog, and accept narrows the picker to the given extension. While isLoading is true, a
    /// spinner with LoadingText replaces the label text.
    /// </summary>
    private void RenderImportLabel(RenderTreeBuilder builder, int sequence,
        Func<InputFileChangeEventArgs, Task> onChange, string accept, bool isLoading, string label)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "custom-file-upload");
        builder.OpenComponent<InputFile>(2);
        builder.AddAttribute(3, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, onChange));
        builder.AddAttribute(4, "accept", accept);
        builder.CloseComponent();
        if (isLoading)
        {
            builder.OpenElement(5, "span");
            builder.AddMarkupContent(6, "<i class=\"fa fa-spinner fa-spin me-2\"></i> ");
            builder.AddContent(7, LoadingText);
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(8, "<span><i class=\"ci-add-document me-2\"></i> " + label + "</span>");
        }

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Dropdown over items that have Name and Id: it shows Name and binds Id into an int.
    /// AllowClear false means the user cannot empty the value. The caller's valueChanged and
    /// valueExpression tie it to a currentDeck field.
    /// </summary>
    private void RenderPickerDropDown(RenderTreeBuilder builder, int sequence, string label, string placeholder,
        IEnumerable data, int value, Action<int> valueChanged, Expression<Func<int>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md");
        builder.AddMarkupContent(2, "<p>" + label + "</p>");
        builder.OpenComponent<RadzenDropDown<int>>(3);
        builder.AddAttribute(4, "AllowFiltering", true);
        builder.AddAttribute(5, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
        builder.AddAttribute(6, "FilterOperator", StringFilterOperator.Contains);
        builder.AddAttribute(7, "AllowClear", false);
        builder.AddAttribute(8, "Style", "width:100%");
        builder.AddAttribute(9, "Placeholder", placeholder);
        builder.AddAttribute(10, "TextProperty", "Name");
        builder.AddAttribute(11, "ValueProperty", "Id");
        builder.AddAttribute(12, "Data", data);
        builder.AddAttribute(13, "Value", value);
        builder.AddAttribute(14, "ValueChanged", EventCallback.Factory.Create<int>(this, valueChanged));
        builder.AddAttribute(15, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Writes the label, the count and a closing parenthesis. Example: "Main Deck (" with 40 gives
    /// "Main Deck (40)".
    /// </summary>
    private static void RenderDeckCount(RenderTreeBuilder builder, int sequence, string label, int count)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "m-0");
        builder.AddContent(2, label);
        builder.AddContent(3, count);
        builder.AddContent(4, ")");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// For the duel-links slug, every copy gets its own tile with NumberOfCard 0. Other gameplays
    /// get one tile per CardId carrying the copy count. Example: three copies of CardId 5 give one
    /// tile with NumberOfCard 3. Clicking the image opens the modal, and the minus and plus buttons
    /// pass the tile's card to the caller's actions.
    /// </summary>
    private void RenderEditorCardGroup(RenderTreeBuilder builder, int sequence, string cssClass, List<Card> cards,
        Action<Card> removeCard, Action<Card> addCard)
    {
        var isDuelLinks = CurrentGameplay.Slug == "duel-links";
        // DistinctBy keeps the first element of each CardId, so each tile holds the earliest copy
        // in the list.
        var shownCards = isDuelLinks ? cards : cards.DistinctBy(c => c.CardId).ToList();

        builder.OpenRegion(sequence);
        if (shownCards.Any())
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, "style", DeckBoxStyle);
            foreach (var card in shownCards)
            {
                // Counts copies in the full cards list, not in the distinct one.
                var numberOfCard = isDuelLinks ? 0 : cards.Count(c => c.CardId == card.CardId);
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "col-sm-2 col-2 col-md-3 col-lg-2");
                builder.AddAttribute(5, "style", "margin-bottom: 10px; padding-left: 5px; padding-right: 5px;");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "row");
                builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenModal(card)));
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "col");
                builder.OpenComponent<CardViewNoLink>(11);
                builder.AddAttribute(12, "NumberOfCard", numberOfCard);
                builder.AddAttribute(13, "Card", card);
                builder.AddAttribute(14, "TextAligh", "left:16%;");
                builder.AddAttribute(15, "GameplayRarity", CurrentGameplay.Slug);
                builder.AddAttribute(16, "NoLazyLoad", true);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "row mt-2");
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "col text-center");
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "btn-group btn-group-sm");
                builder.AddAttribute(23, "role", "group");
                builder.OpenElement(24, "button");
                builder.AddAttribute(25, "class", "btn btn-sm btn-secondary");
                builder.AddAttribute(26, "style", "padding:0.2rem 0.5rem;");
                builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => removeCard(card)));
                builder.AddContent(28, "-");
                builder.CloseElement();
                builder.OpenElement(29, "button");
                builder.AddAttribute(30, "class", "btn btn-sm btn-dark");
                builder.AddAttribute(31, "style", "padding:0.2rem 0.5rem;");
                builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => addCard(card)));
                builder.AddContent(33, "+");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseRegion();
    }

    /// <summary>
    /// Shows a spinner while IsLoadingReUsedDeck is set. Otherwise it draws a header row, then one
    /// block per deck on the current page followed by pagination, or an empty-state message when
    /// the page has no decks.
    /// </summary>
    private void RenderReUsedDecks(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mt-2");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col");
        if (IsLoadingReUsedDeck)
        {
            builder.OpenComponent<Loadding>(4);
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(5,
                "<div class=\"row mt-3 mb-4\"><div class=\"col-md-2\"><h3>#</h3></div>\n<div class=\"col-sm-3 col-md-2 col-lg-1 col-4\"><h3>Archetype</h3></div>\n<div class=\"col text-center\"><h3>Skill</h3></div></div>\n<hr>");
            if (ReUseditemList != null && ReUseditemList.Any())
            {
                foreach (var item in ReUseditemList)
                {
                    // Every deck uses region 6, which lets RenderReUsedDeck repeat its fixed
                    // sequence numbers for each deck.
                    builder.OpenRegion(6);
                    RenderReUsedDeck(builder, item);
                    builder.CloseRegion();
                }

                builder.OpenRegion(7);
                RenderReUsedPagination(builder);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "row");
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "col");
                builder.OpenElement(12, "h3");
                builder.AddContent(13, IsMetaDuelist ? "You haven't created any decks yet." : "Bạn chưa tạo deck nào.");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the deck's card list from ReUsedAllCardList. Where keeps each card whose CardId
    /// appears in CardIDList, and the loop then appends the extra copies. Example: CardIDList [10,
    /// 10, 10, 22] with one card object each gives 10 and 22, plus two more 10s, four cards before
    /// SortCards.
    /// </summary>
    private void RenderReUsedDeck(RenderTreeBuilder builder, Deck item)
    {
        var deckCards = ReUsedAllCardList.Where(c => item.CardIDList.Exists(d => d == c.CardId)).ToList();
        // Looping over a ToList copy allows appending to deckCards without changing the sequence
        // being enumerated.
        foreach (var card in deckCards.ToList())
        {
            var number = item.CardIDList.Count(c => c == card.CardId);
            if (number > 1)
            {
                for (int i = 0; i < number - 1; i++)
                {
                    deckCards.Add(card);
                }
            }
        }

        deckCards = deckCards.SortCards();
        // isFullDeck only switches padding classes, and isSelected marks the deck the duelist
        // already points at. isGrouped is set when the main part has more than 30 cards or the
        // gameplay is rush duel, and then one tile per CardId with a count replaces every copy.
        var isFullDeck = deckCards.Count >= 40;
        var isSelected = tournamentDetailsPage?.Duelist?.DeckId == item.Id;
        var hasSkill = item.CharacterSkill != null && !StringExtension.IsNone(item.CharacterSkill.Name);
        var mainDeckCards = CardExtension.GetMainDeckCards(deckCards);
        var isGrouped = mainDeckCards.Count > 30 || CardExtension.isRushDuel(item.GameplayType.Slug);
        var gameplayRarity = item.GameplayType.Slug;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mt-2 mb-2");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "tooltip-special");
        builder.AddAttribute(6, "style", "border-bottom:none;width:100%;");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row");
        builder.AddAttribute(9, "style", "border-bottom: 1px solid; padding-bottom: 10px;");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-md-2 d-none d-lg-block");
        // The select button is rendered twice: once in this column, which is hidden below the lg
        // breakpoint, and once in the tooltip row marked d-lg-none. One of them is visible at each
        // width.
        RenderReUseSelectButton(builder, 12, item, isSelected);
        builder.CloseElement();
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "col-sm-3 col-md-2 col-lg-1 col-4");
        builder.OpenElement(15, "img");
        builder.AddAttribute(16, "class", "img-fluid");
        builder.AddAttribute(17, "style", "width:100%;border-radius:8px;");
        builder.AddAttribute(18, "src",
            item.DeckArchetype == null ? null : ImageExtension.GetCDNLink(item.DeckArchetype.Image));
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "col text-center");
        if (hasSkill)
        {
            builder.OpenElement(21, "h3");
            builder.AddAttribute(22, "style", "margin-top:2%;");
            builder.AddContent(23, item.CharacterSkill.Name);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(24, "span");
        builder.AddAttribute(25, "class", "tooltiptext-special-deck tooltip-right text-center");
        builder.AddAttribute(26, "style", "right:-5%");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "row d-lg-none");
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "col");
        RenderReUseSelectButton(builder, 31, item, isSelected);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "row");
        if (hasSkill)
        {
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-md text-center");
            builder.OpenElement(36, "a");
            builder.OpenElement(37, "h5");
            builder.AddAttribute(38, "style", "color: white; cursor: pointer;margin-top:12px");
            builder.OpenElement(39, "img");
            builder.AddAttribute(40, "style", "margin-top: -1%;");
            builder.AddAttribute(41, "src", "https://cdn.example/storage/Assets/skill.png");
            builder.AddAttribute(42, "width", "20");
            builder.CloseElement();
            builder.AddContent(43, " ");
            builder.AddContent(44, item.CharacterSkill.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "row");
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "col-md");
        builder.AddAttribute(49, "style", "padding:0 20px;");
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "row " + (isFullDeck ? "pt-4" : "pt-1 pb-2"));
        builder.AddAttribute(52, "style", DeckBoxStyle);
        // Main cards use the overlap style only when grouped; ungrouped tiles keep plain padding.
        RenderDeckViewCards(builder, 53, mainDeckCards, isGrouped, item.CardIDList, gameplayRarity,
            "margin-top: -17px;padding-left: 2px; padding-right: 2px;", "padding-left: 2px; padding-right: 2px;");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "row mt-2");
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "col-md");
        builder.AddAttribute(58, "style", "padding:0 20px;");
        if (CardExtension.IsExtraDeck(deckCards))
        {
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "row pt-4 " + (isFullDeck ? "" : "pb-2"));
            builder.AddAttribute(61, "style", DeckBoxStyle);
            RenderDeckViewCards(builder, 62, CardExtension.GetExtraDeckCards(deckCards), isGrouped, item.CardIDList,
                gameplayRarity, OverlappedCardStyle, OverlappedCardStyle);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        // For side cards, DistinctBy keeps one object per CardId and the loop appends count − 1
        // copies. Example: SideDeckCardIDList [7, 7] gives two cards.
        if (item.SideDeckCardIDList != null)
        {
            var sideDeckCards = ReUsedAllCardList.Where(c => item.SideDeckCardIDList.Exists(d => d == c.CardId))
                .DistinctBy(c => c.CardId).ToList();
            foreach (var card in sideDeckCards.ToList())
            {
                var number = item.SideDeckCardIDList.Count(c => c == card.CardId);
                if (number > 1)
                {
                    for (int i = 0; i < number - 1; i++)
                    {
                        sideDeckCards.Add(card);
                    }
                }
            }

            sideDeckCards = sideDeckCards.SortCards();
            if (sideDeckCards.Any())
            {
                builder.OpenElement(63, "div");
                builder.AddAttribute(64, "class", "row mt-2");
                builder.OpenElement(65, "div");
                builder.AddAttribute(66, "class", "col-md");
                builder.AddAttribute(67, "style", "padding:0 20px;");
                builder.OpenElement(68, "div");
                builder.AddAttribute(69, "class", "row pt-4 " + (isFullDeck ? "" : "pb-2"));
                builder.AddAttribute(70, "style",
                    "border: 1px solid #1c3662; background-color: #020e1a; padding: 8px 5px;");
                RenderDeckViewCards(builder, 71, sideDeckCards, isGrouped, item.SideDeckCardIDList, gameplayRarity,
                    OverlappedCardStyle, OverlappedCardStyle);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The already selected deck shows a static check button. Every other deck gets a loading
    /// button that runs SelectReUseDeck for that deck.
    /// </summary>
    private void RenderReUseSelectButton(RenderTreeBuilder builder, int sequence, Deck deckItem, bool isSelected)
    {
        builder.OpenRegion(sequence);
        if (isSelected)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "btn btn-info btn-block text-white");
            builder.AddMarkupContent(2, "<i class=\"far fa-check-square\"></i> ");
            builder.AddContent(3, SelelectedText);
            builder.CloseElement();
        }
        else
        {
            RenderLoadingButton(builder, 4, "btn btn-primary mt-2 btn-block text-white", null,
                () => SelectReUseDeck(deckItem), "far fa-square", SelectText);
        }

        builder.CloseRegion();
    }

    /// <summary>
    /// Grouped mode draws one tile per CardId, with the count taken from cardIdList and raised to 1
    /// when the id is not found there. Plain mode draws each card object as it is. The two style
    /// strings let callers choose the overlap style for each mode.
    /// </summary>
    private static void RenderDeckViewCards(RenderTreeBuilder builder, int sequence, List<Card> cards, bool isGrouped,
        List<int> cardIdList, string gameplayRarity, string groupedStyle, string plainStyle)
    {
        builder.OpenRegion(sequence);
        if (isGrouped)
        {
            foreach (var card in cards.DistinctBy(c => c.CardId).ToList())
            {
                var numberOfCard = cardIdList.Count(c => c == card.CardId);
                if (numberOfCard == 0)
                {
                    numberOfCard = 1;
                }

                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "col-sm-1 col-2");
                builder.AddAttribute(2, "style", groupedStyle);
                builder.OpenComponent<CardViewDeckView>(3);
                builder.AddAttribute(4, "IsContainMobileView", true);
                builder.AddAttribute(5, "GameplayRarity", gameplayRarity);
                builder.AddAttribute(6, "Card", card);
                builder.AddAttribute(7, "NumberOfCard", numberOfCard);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
        else
        {
            foreach (var card in cards)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "col-sm-1 col-2 shining-img");
                builder.AddAttribute(10, "style", plainStyle);
                builder.OpenComponent<CardViewDeckView>(11);
                builder.AddAttribute(12, "IsContainMobileView", true);
                builder.AddAttribute(13, "GameplayRarity", gameplayRarity);
                builder.AddAttribute(14, "Card", card);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        builder.CloseRegion();
    }

    /// <summary>
    /// Renders three lists: first/previous links, the numbered window, and next/last links. All
    /// pages are numbered when there are fewer than 6; otherwise only pages within two of the
    /// current one. An ellipsis goes before the numbers when the current page is above 3, and after
    /// them when more than two pages follow it. Example: 10 pages on page 5 gives … 3 4 5 6 7 ….
    /// </summary>
    private void RenderReUsedPagination(RenderTreeBuilder builder)
    {
        const string ellipsisItem = "<li class=\"page-item d-none d-sm-block\"><a class=\"page-link\">...</a></li>";

        builder.OpenElement(0, "nav");
        builder.AddAttribute(1, "class", "d-flex justify-content-between pt-5 mt-2");
        builder.AddAttribute(2, "aria-label", "Page navigation");

        builder.OpenElement(3, "ul");
        builder.AddAttribute(4, "class", "pagination");
        // First shows on every page but page 1. Previous also requires more than one page.
        if (ReUsedCurrentPage != 1)
        {
            RenderPageLink(builder, 5, 1, "<i class=\"ci-arrow-left\"></i><i class=\"ci-arrow-left me-2\"></i>",
                IsMetaDuelist ? "First Page" : "Trang đầu", null);
        }

        if (ReUsedTotalPage > 1 && ReUsedCurrentPage != 1)
        {
            RenderPageLink(builder, 6, ReUsedCurrentPage - 1, "<i class=\"ci-arrow-left me-2\"></i>",
                IsMetaDuelist ? "Previous" : "Trước", null);
        }

        builder.CloseElement();

        builder.OpenElement(7, "ul");
        builder.AddAttribute(8, "class", "pagination");
        builder.OpenElement(9, "li");
        builder.AddAttribute(10, "class", "page-item d-sm-none");
        // Small screens see only the static current/total text, because the numbered items carry
        // d-none d-sm-block.
        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "page-link page-link-static");
        builder.AddContent(13, ReUsedCurrentPage);
        builder.AddContent(14, " / ");
        builder.AddContent(15, ReUsedTotalPage);
        builder.CloseElement();
        builder.CloseElement();
        if (ReUsedCurrentPage - 2 > 1)
        {
            builder.AddMarkupContent(16, ellipsisItem);
        }

        for (int page = 1; page <= ReUsedTotalPage; page++)
        {
            // A for-loop variable is one shared variable, so copying it into pageNumber gives each
            // onclick lambda its own page value.
            var pageNumber = page;
            if (pageNumber == ReUsedCurrentPage)
            {
                builder.OpenElement(17, "li");
                builder.AddAttribute(18, "class", "page-item active d-none d-sm-block");
                builder.AddAttribute(19, "aria-current", "page");
                builder.OpenElement(20, "span");
                builder.AddAttribute(21, "class", "page-link");
                builder.AddContent(22, ReUsedCurrentPage);
                builder.AddMarkupContent(23, "<span class=\"visually-hidden\">(current)</span>");
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (ReUsedTotalPage < 6 ||
                     (pageNumber <= ReUsedCurrentPage + 2 && pageNumber >= ReUsedCurrentPage - 2))
            {
                builder.OpenElement(24, "li");
                builder.AddAttribute(25, "class", "page-item d-none d-sm-block");
                builder.OpenElement(26, "a");
                builder.AddAttribute(27, "class", "page-link");
                builder.AddAttribute(28, "onclick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(pageNumber)));
                builder.AddContent(29, pageNumber);
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        if (ReUsedCurrentPage + 2 < ReUsedTotalPage)
        {
            builder.AddMarkupContent(30, ellipsisItem);
        }

        builder.CloseElement();

        builder.OpenElement(31, "ul");
        builder.AddAttribute(32, "class", "pagination");
        // Next and Last both require a later page to exist.
        if (ReUsedTotalPage > 1 && ReUsedCurrentPage < ReUsedTotalPage)
        {
            RenderPageLink(builder, 33, ReUsedCurrentPage + 1, null, IsMetaDuelist ? "Next" : "Sau",
                "<i class=\"ci-arrow-right ms-2\"></i>");
        }

        if (ReUsedTotalPage > 1 && ReUsedCurrentPage < ReUsedTotalPage)
        {
            RenderPageLink(builder, 34, ReUsedTotalPage, null, IsMetaDuelist ? "Last Page" : "Trang cuối",
                "<i class=\"ci-arrow-right ms-2\"></i><i class=\"ci-arrow-right\"></i>");
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// One pagination item that calls GoToPage. The leading and trailing icon markup is optional
    /// and skipped when null.
    /// </summary>
    private void RenderPageLink(RenderTreeBuilder builder, int sequence, int pageNumber, string leadingIcons,
        string text, string trailingIcons)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "li");
        builder.AddAttribute(1, "class", "page-item");
        builder.OpenElement(2, "a");
        builder.AddAttribute(3, "class", "page-link");
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(pageNumber)));
        if (leadingIcons != null)
        {
            builder.AddMarkupContent(5, leadingIcons);
        }

        builder.AddContent(6, text);
        if (trailingIcons != null)
        {
            builder.AddMarkupContent(7, trailingIcons);
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Shows status, rules and details text. The status reads ongoing only while IsOpen is set and
    /// IsFinished is not, split by IsRegister; every other case reads ended.
    /// </summary>
    private void RenderTournamentInfo(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container-fluid");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row mt-2 mx-n2");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "col-12");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "row mt-2");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-md");

        builder.OpenElement(10, "h4");
        builder.AddContent(11, IsMetaDuelist ? "Status" : "Trạng thái");
        builder.CloseElement();
        builder.OpenElement(12, "p");
        if (currentItem.IsOpen && !currentItem.IsFinished)
        {
            if (currentItem.IsRegister)
            {
                builder.AddContent(13, IsMetaDuelist ? "Ongoing/Registration open" : "Đang diễn ra/Đang mở đăng ký");
            }
            else
            {
                builder.AddContent(14, IsMetaDuelist ? "Ongoing/Registration closed" : "Đang diễn ra/Đã đóng đăng ký");
            }
        }
        else
        {
            builder.AddContent(15, IsMetaDuelist ? "Ended" : "Kết thúc");
        }

        builder.CloseElement();

        builder.OpenElement(16, "h4");
        builder.AddContent(17, IsMetaDuelist ? "Tournament Rules" : "Thể lệ giải đấu");
        builder.CloseElement();
        builder.OpenElement(18, "p");
        builder.AddContent(19, IsMetaDuelist ? "Maximum number of duelist:" : "Số lượng người tối đa:");
        builder.AddContent(20, " ");
        builder.AddContent(21, TournamentType.MaxTeam);
        builder.CloseElement();

        var modeLabel = IsMetaDuelist ? "Tournament Mode:" : "Chế độ chơi";
        // Each mode is compared with its enum's int value. An id matching none of the three prints
        // no mode line.
        if (currentItem.TournamentDuelTypeId == EnumExtensions.GetIntValue(TournamentDuelType.Elimination))
        {
            builder.OpenElement(22, "p");
            builder.AddContent(23, modeLabel);
            builder.AddContent(24, ": Elimination");
            builder.CloseElement();
        }

        if (currentItem.TournamentDuelTypeId == EnumExtensions.GetIntValue(TournamentDuelType.SwissSystem))
        {
            builder.OpenElement(25, "p");
            builder.AddContent(26, modeLabel);
            builder.AddContent(27, ": Swiss System");
            builder.CloseElement();
        }

        if (currentItem.TournamentDuelTypeId == EnumExtensions.GetIntValue(TournamentDuelType.RoundRobin))
        {
            builder.OpenElement(28, "p");
            builder.AddContent(29, modeLabel);
            builder.AddContent(30, ": Round Robin");
            builder.CloseElement();
        }

        builder.OpenElement(31, "p");
        builder.AddContent(32, "Side Deck: ");
        if (IsMetaDuelist)
        {
            builder.AddContent(33, currentItem.NoSideDeck ? "No" : "Yes");
        }
        else
        {
            builder.AddContent(34, currentItem.NoSideDeck ? "Không được sử dụng" : "Cho phép sử dụng");
        }

        builder.CloseElement();

        builder.OpenElement(35, "p");
        // Rules and Description are cast to MarkupString, so their stored HTML is inserted as
        // markup instead of escaped text.
        builder.AddContent(36, (MarkupString)TournamentType.Rules);
        builder.CloseElement();
        builder.AddMarkupContent(37, "<br><hr><br>");
        builder.OpenElement(38, "h4");
        builder.AddContent(39, IsMetaDuelist ? "Tournament Details" : "Chi tiết giải đấu");
        builder.CloseElement();
        builder.OpenElement(40, "p");
        builder.AddContent(41, (MarkupString)currentItem.Description);
        builder.CloseElement();
        builder.AddMarkupContent(42, "<br><hr><br>");

        // Finished tournaments get a link to the statistics page, built from the route values.
        if (currentItem.IsFinished)
        {
            builder.OpenElement(43, "h4");
            builder.AddContent(44, IsMetaDuelist ? "Tournament Result" : "Kết quả giải đấu");
            builder.CloseElement();
            builder.OpenElement(45, "a");
            builder.AddAttribute(46, "class", "btn btn-primary mb-4");
            builder.AddAttribute(47, "href", "/gameplay/" + gameplay + "/tournament/statistics/" + id + "/" + slug);
            builder.AddContent(48, IsMetaDuelist ? "Check out Tournament Result" : "Xem kết quả tổng kết giải");
            builder.CloseElement();
            builder.AddMarkupContent(49, "<br><hr><br>");
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The ModalDialog is rendered on every pass and stays hidden until OpenModal. Its content
    /// shows CardModal for currentCard and a close button wired to CloseModal.
    /// </summary>
    private void RenderCardModal(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddAttribute(1, "OverlayOpacity", _overlayOpacity);
        builder.AddAttribute(2, "Width", _modalWitdth);
        builder.AddAttribute(3, "CloseOnOverlayClick", _modalCloseOnClick);
        builder.AddAttribute(4, "CloseOnEscapeKey", _modalCloseOnEsc);
        builder.AddAttribute(5, "Focus", _modalFocus);
        builder.AddAttribute(6, "Animate", _modalAnimate);
        builder.AddAttribute(7, "Centered", _modalCentered);
        builder.AddAttribute(8, "ShowCloseButton", _modalShowClose);
        builder.AddAttribute(9, "Header", (RenderFragment)(header =>
        {
            header.OpenElement(0, "h4");
            header.AddContent(1, IsMetaDuelist ? "Card Information" : "Thông tin lá bài");
            header.CloseElement();
        }));
        builder.AddAttribute(10, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "container-fluid");
            content.AddAttribute(2, "style", "padding:4px");
            content.OpenElement(3, "div");
            content.AddAttribute(4, "class", "row pb-2");
            content.AddAttribute(5, "style", "height: 78vh;overflow-y:scroll;overflow-x:hidden;");
            content.OpenElement(6, "div");
            content.AddAttribute(7, "class", "col");
            content.AddAttribute(8, "style", "padding: 5px;");
            content.OpenComponent<CardModal>(9);
            content.AddAttribute(10, "GameplayRarity", CurrentGameplay.Slug);
            content.AddAttribute(11, "Card", currentCard);
            content.AddAttribute(12, "IsMetaDuelist", IsMetaDuelist);
            content.CloseComponent();
            content.OpenElement(13, "div");
            content.AddAttribute(14, "class", "row");
            content.OpenElement(15, "div");
            content.AddAttribute(16, "class", "col");
            content.OpenElement(17, "button");
            content.AddAttribute(18, "class", "btn btn-secondary btn-block");
            content.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseModal));
            content.AddContent(20, IsMetaDuelist ? "Close" : "Đóng");
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
        }));
        // Stores the dialog instance after render; OpenModal and CloseModal depend on it.
        builder.AddComponentReferenceCapture(11, value => _dialog = (ModalDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps LoadingButton. OnClicked receives the handler, Content shows the icon and text, and
    /// LoadingContent holds a spinner with LoadingText for the button's loading state. style is
    /// added only when one is given.
    /// </summary>
    private void RenderLoadingButton(RenderTreeBuilder builder, int sequence, string cssClass, string style,
        Func<Task> onClicked, string icon, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<LoadingButton>(0);
        builder.AddAttribute(1, "class", cssClass);
        if (style != null)
        {
            builder.AddAttribute(2, "style", style);
        }

        builder.AddAttribute(3, "Type", ButtonTypes.Button);
        builder.AddAttribute(4, "OnClicked", EventCallback.Factory.Create(this, onClicked));
        builder.AddAttribute(5, "Content", (RenderFragment)(content =>
        {
            content.AddMarkupContent(0, "<i class=\"" + icon + "\"></i> ");
            content.AddContent(1, text);
        }));
        builder.AddAttribute(6, "LoadingContent", (RenderFragment)(loading =>
        {
            loading.AddMarkupContent(0, "<i class=\"fa fa-spinner fa-spin\"></i> ");
            loading.AddContent(1, LoadingText);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Language and label texts are recomputed from the URI on every parameter set.
        IsMetaDuelist = StringExtension.IsMetaDuelist(NavigationManager.Uri);
        LoadingText = IsMetaDuelist ? "Loading" : "Đợi tí xíu...";
        SelectText = IsMetaDuelist ? "Select Deck" : "Sử dụng";
        SelelectedText = IsMetaDuelist ? "Selected" : "Đã chọn";

        // Disposing before re-registering leaves one Persist registration even though this method
        // runs again whenever parameters change.
        persistingSubscription.Dispose();
        persistingSubscription = ApplicationState.RegisterOnPersisting(Persist);
        // The restored path is used only when both entries are found; otherwise GetData loads
        // everything from the services.
        bool restored =
            ApplicationState.TryTakeFromJson<TournamentDetailsPage>("tournamentDetailsPage",
                out var restoredTournamentDetailsPage);
        // The out variable CurrentGameplay shadows the property inside this method, which is why
        // the assignment below uses this.CurrentGameplay. Title and Description here read the
        // local, which holds the same value.
        bool restoreGameplay =
            ApplicationState.TryTakeFromJson<gRPCService.GameplayTypeV2>("CurrentGameplay", out var CurrentGameplay);
        if (restored && restoreGameplay)
        {
            IsLoading = true;
            StateHasChanged();
            tournamentDetailsPage = restoredTournamentDetailsPage;
            this.CurrentGameplay = CurrentGameplay;
            currentItem = tournamentDetailsPage.Tournaments;
            TournamentType = currentItem.TournamentsType;
            currentDeck.GameplayTypeId = TournamentType.GameplayTypeId;
            Title = "Chi tiết giải đấu " + TournamentType.Name + " " + currentItem.Name + " | " + CurrentGameplay.Name;
            Description = "Giải đấu " + TournamentType.Name + " " + currentItem.Name + ". " + TournamentType.Rules +
                          ". " +
                          currentItem.Description + " | " + CurrentGameplay.Name;
            Description = NameUltilities.RemoveHtml(Description);
            Keywords = "dradanex, yugioh vietnam, yugioh viet nam, yugi viet nam, ygo vietnam, ygo viet nam," +
                       "game, yugi, đấu bài, duel,lá bài,yugioh,yugi-oh, bài ma thuật, Giải đấu," + TournamentType.Name +
                       ", " + currentItem.Name + ", " +
                       TournamentType.Rules + ", " + currentItem.Description;
            Image = ImageExtension.GetCDNLink(currentItem.Image);
            // GetNewData still runs on the restored path, so the details are fetched again with
            // the current user's id before the spinner is cleared.
            await GetNewData();
            IsLoading = false;
        }
        else
        {
            await GetData();
        }

        StateHasChanged();
    }


    /// <summary>
    /// Replaces the deck with the cards of an uploaded .ydk file. It clears both lists, reads the
    /// text and lets GetCardIdListYDK split it into All, Main and Side id lists. Each distinct id
    /// is fetched once, and copies are added through AddCurrentCardFromCurrentDeck, so the usual
    /// size caps and the three-copy limit apply. Example: Main listing id 100 three times and Side
    /// once adds three main copies, then one side copy.
    /// </summary>
    private async Task LoadFiles(InputFileChangeEventArgs e)
    {
        IsLoadingYDK = true;
        CurrentCardList = new List<Card>();
        SideDeckCardList = new List<Card>();
        // Rendering here shows the emptied lists and the spinner before the file is read.
        StateHasChanged();
        var formFile = e.File;

        var stream = formFile.OpenReadStream(maxFileSize);

        StreamReader sr = new StreamReader(stream, Encoding.UTF8);
        try
        {
            string result = await sr.ReadToEndAsync();
            sr.Close();
            var cardFromYDK = result.GetCardIdListYDK();

            var listCardIdYDK = cardFromYDK.All.Distinct().ToList();
            var listCardFromYDK = new List<Card>();
            // A slug containing "rush-duel" sends the ids to the rush card lookup; every other
            // slug uses the standard one.
            if (CurrentGameplay.Slug.Contains("rush-duel"))
            {
                listCardFromYDK = await _cardService.GetRushCardByCardIdList(listCardIdYDK);
            }
            else
            {
                listCardFromYDK = await _cardService.GetCardByCardIdList(listCardIdYDK);
            }

            // Cards are added in the order the service returns them, and ids it does not return
            // are skipped.
            foreach (var item in listCardFromYDK)
            {
                var mainNumber = cardFromYDK.Main.Count(c => c == item.CardId);
                if (mainNumber > 0)
                {
                    // SideDeck is set per card so that AddCurrentCardFromCurrentDeck picks the
                    // right list. After the loop it keeps the value set by the last card added.
                    SideDeck = false;
                    for (int i = 0; i < mainNumber; i++)
                    {
                        AddCurrentCardFromCurrentDeck(item);
                    }
                }

                var sideNumber = cardFromYDK.Side.Count(c => c == item.CardId);
                if (sideNumber > 0)
                {
                    SideDeck = true;
                    for (int i = 0; i < sideNumber; i++)
                    {
                        AddCurrentCardFromCurrentDeck(item);
                    }
                }
            }

            IsLoadingYDK = false;
            StateHasChanged();
        }
        finally
        {
            if (sr != null)
            {
                sr.Dispose();
            }
        }
    }

    /// <summary>
    /// Same flow as LoadFiles for an EDO Pro text export, except that the parser yields card names
    /// and cards are fetched by name. Copies are counted with case-insensitive name matches.
    /// Example: "card a" in the file counts toward a card named "Card A".
    /// </summary>
    private async Task LoadFilesEdo(InputFileChangeEventArgs e)
    {
        IsLoadingEDOPro = true;
        CurrentCardList = new List<Card>();
        SideDeckCardList = new List<Card>();
        StateHasChanged();
        var formFile = e.File;

        var stream = formFile.OpenReadStream(maxFileSize);

        StreamReader sr = new StreamReader(stream, Encoding.UTF8);
        try
        {
            string result = await sr.ReadToEndAsync();
            sr.Close();
            var cardFromEdo = result.GetCardNameListEdo();

            var listCardNameEdo = cardFromEdo.All.Distinct().ToList();
            var listCardFromEdo = new List<Card>();
            if (CurrentGameplay.Slug.Contains("rush-duel"))
            {
                listCardFromEdo = await _cardService.GetRushCardByCardNameList(listCardNameEdo);
            }
            else
            {
                listCardFromEdo = await _cardService.GetCardByCardNameList(listCardNameEdo);
            }

            foreach (var item in listCardFromEdo)
            {
                var mainNumber = cardFromEdo.Main.Count(c => c.Equals(item.Name, StringComparison.OrdinalIgnoreCase));
                if (mainNumber > 0)
                {
                    SideDeck = false;
                    for (int i = 0; i < mainNumber; i++)
                    {
                        AddCurrentCardFromCurrentDeck(item);
                    }
                }

                var sideNumber = cardFromEdo.Side.Count(c => c.Equals(item.Name, StringComparison.OrdinalIgnoreCase));
                if (sideNumber > 0)
                {
                    SideDeck = true;
                    for (int i = 0; i < sideNumber; i++)
                    {
                        AddCurrentCardFromCurrentDeck(item);
                    }
                }
            }

            IsLoadingEDOPro = false;
            StateHasChanged();
        }
        finally
        {
            if (sr != null)
            {
                sr.Dispose();
            }
        }
    }

    /// <summary>
    /// Asks the JavaScript function GetScreenWidth for the width and opens the card modal only when
    /// it is under 768. At wider widths the click changes nothing.
    /// </summary>
    public async Task OpenModal(Card card)
    {
        double width = await JSRuntime.InvokeAsync<double>("GetScreenWidth");
        if (width < 768)
        {
            currentCard = card;
            await _dialog.Open();
        }
    }

    public async Task CloseModal()
    {
        await _dialog.Close();
    }

    /// <summary>
    /// Slices ReUsedAllItem for the page and records the page number. Example: page 3 with size 7
    /// skips 14 and takes up to 7, so with 15 decks it shows only the 15th. Page 1 takes the first
    /// 7 without a skip.
    /// </summary>
    public void GoToPage(int pageNumber)
    {
        if (pageNumber != 1)
        {
            int skip = (pageNumber - 1) * ReUsedPageSize;
            ReUseditemList =
                ReUsedAllItem.Skip(skip).Take(ReUsedPageSize).ToList();
            ReUsedCurrentPage = pageNumber;
        }
        else
        {
            ReUseditemList = ReUsedAllItem.Take(ReUsedPageSize).ToList();
            ReUsedCurrentPage = 1;
        }

        StateHasChanged();
    }


    /// <summary>
    /// Resubmits an old deck. When a Duelist record exists, the chosen deck is saved again as a new
    /// deck, the user's deck count is raised and stored, and the duelist is pointed at the new id.
    /// Without a Duelist nothing is saved, but the editor still closes and the data reloads.
    /// </summary>
    public async Task SelectReUseDeck(Deck Deck)
    {
        IsLoadingReUsedDeck = true;
        // The first awaited delay lets Blazor render the loading state before the service calls
        // below.
        await Task.Delay(1);
        Duelist currentDuelist = tournamentDetailsPage.Duelist;
        if (currentDuelist != null)
        {
            // newDeck is the same object as Deck, so the assignments below change that list entry
            // itself. Id 0 makes AddDeck create a record, and the flags lock the copy.
            Deck newDeck = Deck;
            newDeck.Id = 0;
            newDeck.Created = DateTime.UtcNow;
            newDeck.Updated = newDeck.Created;
            // Navigation objects are cleared, leaving only their id fields on the object sent to
            // AddDeck.
            newDeck.CharacterSkill = null;
            newDeck.CustomUser = null;
            newDeck.DeckArchetype = null;
            newDeck.GameplayType = null;
            newDeck.IsNotDeletable = true;
            newDeck.IsNotEditable = true;
            // For tournaments without a side deck, the saved side list is empty whatever the old
            // deck held.
            if (tournamentDetailsPage.Tournaments.NoSideDeck)
            {
                newDeck.SideDeckCardIDList = new List<int>();
            }

            var DeckId = await _deckService.AddDeck(newDeck);
            User.DeckCount = User.DeckCount + 1;
            await _userService.UpdateUserDeck(User.Id, User.DeckCount);
            await _userService.RemoveSingleUserByEmail(User.Email);
            currentDuelist.DeckId = DeckId;
            // The duelist's navigation properties are cleared the same way before EditDuelist.
            currentDuelist.Competitor = null;
            currentDuelist.CustomUser = null;
            currentDuelist.Deck = null;
            currentDuelist.Tournaments = null;
            await _tournamentService.EditDuelist(currentDuelist);
        }

        IsLoadingReUsedDeck = false;
        IsOpenDeckEditor = false;
        NotReUsedDeck = true;
        // GetNewData fetches tournamentDetailsPage again, so isSelected and the buttons see the
        // new deck id.
        await GetNewData();
        StateHasChanged();
        // UserAddDeck is a JavaScript function; AddDeck and EditDeck also call it after a
        // successful save.
        await JSRuntime.InvokeVoidAsync("UserAddDeck");
    }

    /// <summary>
    /// Opens the editor with the already submitted deck. It loads the gameplay list, fills the
    /// picker grid with 50 cards only if the grid is empty, and, when IsSubmitedDeck is set and the
    /// deck exists, loads the archetype and skill lists. The deck's main and side cards are
    /// expanded to one element per copy and then sorted.
    /// </summary>
    public async Task EditTournamentDeck()
    {
        IsOpenDeckEditor = true;
        // Rendering after the delay shows the editor before the slower loads finish.
        await Task.Delay(1);
        StateHasChanged();
        GameplayList = await _gameplayService.GetShowGamePlay();
        if (AllCardList.Count == 0)
        {
            if (CurrentGameplay.Slug.Contains("rush-duel"))
            {
                AllCardList = await _cardService.GetNumberOfRushCard(50);
            }
            else
            {
                AllCardList = await _cardService.GetNumberOfCard(50);
            }
        }

        if (tournamentDetailsPage.IsSubmitedDeck)
        {
            var deck = await _deckService.GetDeckById(tournamentDetailsPage.UserRegisterDeckId);
            if (deck != null)
            {
                currentDeck = deck;
                DeckArchetypeList = await _archetypeService.GetAllArchetypeByGameplaySlug(CurrentGameplay.Slug);
                // The no-archetype entry is appended, and DistinctBy on Id drops it again if the
                // full list already contained it.
                var noArchetype = await _archetypeService.GetNoArchetypeByGameplaySlug(CurrentGameplay.Slug);
                if (noArchetype != null)
                {
                    DeckArchetypeList.Add(noArchetype);
                    DeckArchetypeList = DeckArchetypeList.DistinctBy(c => c.Id).ToList();
                }

                CharacterSkillList =
                    await _characterService.GetDistinctCharacterSkillByGameplayId(currentDeck.GameplayTypeId);
                CurrentCardList = new List<Card>();
                SideDeckCardList = new List<Card>();
                var deckCards = await _cardService.GetListCardByDeckId(deck.Id);
                // Same expansion as RenderReUsedDeck: one object per listed id, then count − 1
                // extra copies. Example: a CardIDList holding id 8 twice gives two elements for
                // card 8.
                CurrentCardList = deckCards.Where(c => deck.CardIDList.Exists(d => d == c.CardId)).ToList();
                foreach (var item in CurrentCardList.ToList())
                {
                    var number = deck.CardIDList.Count(c => c == item.CardId);
                    if (number > 1)
                    {
                        for (int i = 0; i < number - 1; i++)
                        {
                            CurrentCardList.Add(item);
                        }
                    }
                }

                if (deck.SideDeckCardIDList != null)
                {
                    SideDeckCardList = deckCards.Where(c => deck.SideDeckCardIDList.Exists(d => d == c.CardId))
                        .ToList();
                    foreach (var item in SideDeckCardList.ToList())
                    {
                        var number = deck.SideDeckCardIDList.Count(c => c == item.CardId);
                        if (number > 1)
                        {
                            for (int i = 0; i < number - 1; i++)
                            {
                                SideDeckCardList.Add(item);
                            }
                        }
                    }
                }

                CurrentCardList = CurrentCardList.SortCards();
                SideDeckCardList = SideDeckCardList.SortCards();
            }
        }
    }

    /// <summary>
    /// Opens an empty editor. Archetype and skill default to the first item of their lists when the
    /// list is not empty, the gameplay id comes from the tournament type, and both card lists are
    /// cleared. The picker grid loads 50 cards only when it is still empty, so earlier search
    /// results stay.
    /// </summary>
    public async Task CreateNewDeck()
    {
        IsOpenDeckEditor = true;
        DeckArchetypeList = await _archetypeService.GetAllArchetypeByGameplaySlug(CurrentGameplay.Slug);
        if (DeckArchetypeList.Count > 0)
        {
            currentDeck.DeckArchetypeId = DeckArchetypeList.First().Id;
        }


        // Skills are fetched with currentDeck.GameplayTypeId before the assignment below.
        // GetNewData already set that id from the same tournament type, so both hold the same
        // value.
        CharacterSkillList = await _characterService.GetDistinctCharacterSkillByGameplayId(currentDeck.GameplayTypeId);
        if (CharacterSkillList.Count > 0)
        {
            currentDeck.CharacterSkillId = CharacterSkillList.First().Id;
        }
        currentDeck.GameplayTypeId = TournamentType.GameplayTypeId;
        CurrentCardList = new();
        SideDeckCardList = new();

        if (AllCardList.Count == 0)
        {
            if (CurrentGameplay.Slug.Contains("rush-duel"))
            {
                AllCardList = await _cardService.GetNumberOfRushCard(50);
            }
            else
            {
                AllCardList = await _cardService.GetNumberOfCard(50);
            }
        }

        StateHasChanged();
    }

    /// <summary>
    /// Fetches tournament details for the route id and, when logged in, for the user. The user is
    /// looked up by email only while User has no email; otherwise its Id is reused. Logged-out
    /// visitors send no UserId. Afterwards currentItem, TournamentType and the deck's gameplay id
    /// follow the new page data.
    /// </summary>
    public async Task GetNewData()
    {
        TournamentRequest request = new TournamentRequest();
        request.TournamentId = id;
        request.CanRegisterDirectly = FromQrCode;

        if (User == null || string.IsNullOrEmpty(User?.Email))
        {
            var authenstate = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            // The auth provider's tuple: Item1 is the logged-in flag and Item2 is the email.
            var IsLogin = authenstate.Item1;
            var email = authenstate.Item2;
            if (IsLogin)
            {
                User = await _userService.GetSingleUserByEmail(email);
                request.UserId = User.Id;
            }
        }
        else
        {
            request.UserId = User.Id;
        }

        tournamentDetailsPage = await _tournamentService.GetTournamentDetailsByTournamentRequest(request);
        currentItem = tournamentDetailsPage.Tournaments;
        TournamentType = currentItem.TournamentsType;
        currentDeck.GameplayTypeId = TournamentType.GameplayTypeId;
    }

    /// <summary>
    /// Full load for the non-restored path. Placeholder metadata built from the route's gameplay is
    /// rendered with the spinner first, then GetNewData runs, then the gameplay is fetched by slug.
    /// The final metadata needs both results, so this order is required. Description goes through
    /// RemoveHtml because rules and description are stored as markup.
    /// </summary>
    public async Task GetData()
    {
        IsLoading = true;
        Title = "Chi tiết giải đấu của " + gameplay;
        Description = "Chi tiết giải đấu của " + gameplay;
        Keywords =
            "dradanex, yugioh vietnam, yugioh viet nam, yugi viet nam, ygo vietnam, ygo viet nam,game, yugi, đấu bài, duel,lá bài,yugioh,yugi-oh, bài ma thuật, tournament, giải đấu " +
            gameplay;
        StateHasChanged();
        await GetNewData();
        CurrentGameplay = await _gameplayService.GetSingleGameplay(gameplay);
        Title = "Chi tiết giải đấu " + TournamentType.Name + " " + currentItem.Name + " | " + CurrentGameplay.Name;
        Description = "Giải đấu " + TournamentType.Name + " " + currentItem.Name + ". " + TournamentType.Rules + ". " +
                      currentItem.Description + " | " + CurrentGameplay.Name;
        Description = NameUltilities.RemoveHtml(Description);
        Keywords = "dradanex, yugioh vietnam, yugioh viet nam, yugi viet nam, ygo vietnam, ygo viet nam," +
                   "game, yugi, đấu bài, duel,lá bài,yugioh,yugi-oh, bài ma thuật, Giải đấu," + TournamentType.Name +
                   ", " + currentItem.Name + ", " +
                   TournamentType.Rules + ", " + currentItem.Description;
        Image = ImageExtension.GetCDNLink(currentItem.Image);
        IsLoading = false;
        StateHasChanged();
    }

    /// <summary>
    /// Writes the two entries that OnParametersSetAsync reads; these keys must match the ones
    /// passed to TryTakeFromJson.
    /// </summary>
    private Task Persist()
    {
        ApplicationState.PersistAsJson("tournamentDetailsPage", tournamentDetailsPage);
        ApplicationState.PersistAsJson("CurrentGameplay", CurrentGameplay);
        return Task.CompletedTask;
    }

    /// <summary>
    /// On the first render it requests one more render and calls the JavaScript function
    /// activateScrollNav.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            StateHasChanged();
            await JSRuntime.InvokeVoidAsync("activateScrollNav");
        }
    }

    /// <summary>
    /// Removes the first element that List.Remove finds equal to the card, then re-sorts. A card
    /// not in the list leaves the list as it was.
    /// </summary>
    private void removeCurrentCardFromCurrentDeck(Card card)
    {
        if (CurrentCardList.Contains(card))
        {
            CurrentCardList.Remove(card);
        }

        CurrentCardList = CurrentCardList.SortCards();
        StateHasChanged();
    }

    private void removeCurrentCardFromSideDeck(Card card)
    {
        if (SideDeckCardList.Contains(card))
        {
            SideDeckCardList.Remove(card);
        }

        SideDeckCardList = SideDeckCardList.SortCards();
        StateHasChanged();
    }

    /// <summary>
    /// Runs a full search for the picked text, lower-cased, with the rush or standard service. The
    /// grid is replaced only when results come back, so an empty result keeps the previous cards.
    /// </summary>
    private async Task OnChangeSelectCurrentCard(object value)
    {
        string? searchValue = value.ToString();
        if (!string.IsNullOrEmpty(searchValue) && !string.IsNullOrWhiteSpace(searchValue))
        {
            searchModel.SearchString = searchValue;
            if (CurrentGameplay.Slug.Contains("rush-duel"))
            {
                var cards = await _cardService.GetSearchRushCard(searchValue.ToLower());
                if (cards.Any())
                {
                    AllCardList = cards.ToList();
                }
            }
            else
            {
                var cards = await _cardService.GetSearchCard(searchValue.ToLower());
                if (cards.Any())
                {
                    AllCardList = cards.ToList();
                }
            }
        }
    }

    /// <summary>
    /// Adds one copy to the list that SideDeck selects. A side card needs room under the gameplay's
    /// SideDeck size and fewer than three copies of its CardId. Otherwise a non-skill card must fit
    /// under MainDeck or ExtraDeck by its type, with fewer than three copies in CurrentCardList.
    /// Example: with MainDeck 60 and 60 main cards, a main-deck card is refused, because the extra
    /// branch requires !isMainDeck.
    /// </summary>
    private void AddCurrentCardFromCurrentDeck(Card card)
    {
        var isNotSkillCard = !card.IsSkillCard();
        var isMainDeck = CardExtension.IsMainDeckCard(card.Type);
        if (SideDeck)
        {
            if (SideDeckCardList.Count < CurrentGameplay.SideDeck)
            {
                if (SideDeckCardList.Count(c => c.CardId == card.CardId) < 3)
                {
                    SideDeckCardList.Add(card);
                }

                SideDeckCardList = SideDeckCardList.SortCards();
            }
        }
        else
        {
            if ((CurrentCardList.CountMainDeck() < CurrentGameplay.MainDeck) && isMainDeck && isNotSkillCard)
            {
                if (CurrentCardList.Count(c => c.CardId == card.CardId) < 3)
                {
                    CurrentCardList.Add(card);
                }
            }
            else if ((CurrentCardList.CountExtraDeck() < CurrentGameplay.ExtraDeck) && !isMainDeck && isNotSkillCard &&
                     CurrentCardList.Count(c => c.CardId == card.CardId) < 3)
            {
                CurrentCardList.Add(card);
            }

            CurrentCardList = CurrentCardList.SortCards();
        }

        StateHasChanged();
    }

    /// <summary>
    /// Same rules as the main branch of AddCurrentCardFromCurrentDeck but without checking
    /// SideDeck. The plus buttons of the main and extra groups use it.
    /// </summary>
    private void AddCurrentCardFromCurrentMainDeck(Card card)
    {
        var isNotSkillCard = !card.IsSkillCard();
        var isMainDeck = CardExtension.IsMainDeckCard(card.Type);
        if ((CurrentCardList.CountMainDeck() < CurrentGameplay.MainDeck) && isMainDeck && isNotSkillCard)
        {
            if (CurrentCardList.Count(c => c.CardId == card.CardId) < 3)
            {
                CurrentCardList.Add(card);
            }
        }
        else if ((CurrentCardList.CountExtraDeck() < CurrentGameplay.ExtraDeck) && !isMainDeck && isNotSkillCard &&
                 CurrentCardList.Count(c => c.CardId == card.CardId) < 3)
        {
            CurrentCardList.Add(card);
        }

        CurrentCardList = CurrentCardList.SortCards();
        StateHasChanged();
    }

    /// <summary>
    /// Side-only add used by the side group's plus button. It stops at CurrentGameplay.SideDeck
    /// cards and at three copies per CardId.
    /// </summary>
    private void AddSideCardFromCurrentDeck(Card card)
    {
        if (SideDeckCardList.Count < CurrentGameplay.SideDeck)
        {
            if (SideDeckCardList.Count(c => c.CardId == card.CardId) < 3)
            {
                SideDeckCardList.Add(card);
            }

            SideDeckCardList = SideDeckCardList.SortCards();
        }

        StateHasChanged();
    }

    /// <summary>
    /// Fetches autocomplete suggestions for a non-blank filter; a blank filter keeps the old
    /// suggestions. InvokeAsync schedules the re-render on the renderer's context.
    /// </summary>
    private async Task OnLoadData(LoadDataArgs args)
    {
        if (!string.IsNullOrWhiteSpace(args.Filter) && !string.IsNullOrEmpty(args.Filter))
        {
            if (CurrentGameplay.Slug.Contains("rush-duel"))
            {
                cardSuggestions = await _cardSuggestionService.SearchRushCardSuggestion(args.Filter);
            }
            else
            {
                cardSuggestions = await _cardSuggestionService.SearchCardSuggestion(args.Filter);
            }

            await InvokeAsync(StateHasChanged);
        }
    }


    /// <summary>
    /// Toggles between the picker and the reuse list, resetting the page to 1 in both cases.
    /// Entering the list fetches all the user's decks for this gameplay, orders them newest first
    /// by Id, and shows page 1. The page count is 1 for fewer than 7 decks and otherwise the
    /// ceiling of count/7, e.g. 15 gives 3 and 7 gives 1. Leaving only flips NotReUsedDeck back.
    /// </summary>
    public async Task ReUseOldDeck()
    {
        IsLoadingReUsedDeck = true;
        ReUsedCurrentPage = 1;
        await Task.Delay(1);
        StateHasChanged();
        if (NotReUsedDeck)
        {
            NotReUsedDeck = false;

            var allDecks =
                await _deckService.GetReUseTournamentDeckByUserIdAndGameplay(User.Id, CurrentGameplay.Slug);
            ReUsedAllItem = allDecks.DeckList.OrderByDescending(c => c.Id).ToList();
            ReUsedAllCardList = allDecks.AllCard;

            ReUseditemList = ReUsedAllItem.Take(ReUsedPageSize).ToList();
            if (ReUsedAllItem.Count < ReUsedPageSize)
            {
                ReUsedTotalPage = 1;
            }
            else
            {
                // Decimal division followed by Math.Ceiling rounds any partial page up.
                ReUsedTotalPage = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(ReUsedAllItem.Count) /
                                                               Convert.ToDecimal(ReUsedPageSize)));
            }
        }
        else
        {
            NotReUsedDeck = true;
        }

        IsLoadingReUsedDeck = false;
        StateHasChanged();
    }

    /// <summary>
    /// Saves a new deck when the main count is within MinDeck..MainDeck inclusive, and otherwise
    /// calls UserDeckMissing. Example: with MinDeck 40 and MainDeck 60, 40 to 60 main cards are
    /// accepted and 39 is refused. The deck's owner is set, its navigation objects are cleared, and
    /// its side list is emptied for tournaments without a side deck. Any exception ends in
    /// SomethingWentWrong.
    /// </summary>
    public async Task AddDeck()
    {
        try
        {
            var mainDeck = CurrentCardList.CountMainDeck();
            if (mainDeck >= CurrentGameplay.MinDeck && mainDeck <= CurrentGameplay.MainDeck)
            {
                // Select keeps order and duplicates, so three copies of a card become three equal
                // ids, with main and extra cards stored together.
                currentDeck.CardIDList = CurrentCardList.Select(c => c.CardId).ToList();
                currentDeck.Created = DateTime.UtcNow;
                currentDeck.Updated = currentDeck.Created;
                currentDeck.CustomUserId = User.Id;
                currentDeck.SideDeckCardIDList = SideDeckCardList?.Select(c => c.CardId).ToList();
                currentDeck.IsNotDeletable = true;
                currentDeck.IsNotEditable = true;
                currentDeck.CharacterSkill = null;
                currentDeck.CustomUser = null;
                currentDeck.DeckArchetype = null;
                currentDeck.GameplayType = null;
                if (tournamentDetailsPage.Tournaments.NoSideDeck)
                {
                    currentDeck.SideDeckCardIDList = new List<int>();
                }

                var DeckId = await _deckService.AddDeck(currentDeck);
                User.DeckCount = User.DeckCount + 1;
                await _userService.UpdateUserDeck(User.Id, User.DeckCount);
                await _userService.RemoveSingleUserByEmail(User.Email);
                // The new deck is linked only when the page data holds a Duelist; the user's deck
                // count rises either way.
                Duelist currentDuelist = tournamentDetailsPage.Duelist;
                if (currentDuelist != null)
                {
                    currentDuelist.DeckId = DeckId;
                    currentDuelist.Competitor = null;
                    currentDuelist.CustomUser = null;
                    currentDuelist.Deck = null;
                    currentDuelist.Tournaments = null;
                    await _tournamentService.EditDuelist(currentDuelist);
                }

                IsOpenDeckEditor = false;
                await GetNewData();
                StateHasChanged();
                await JSRuntime.InvokeVoidAsync("UserAddDeck");
            }
            else
            {
                await JSRuntime.InvokeVoidAsync("UserDeckMissing");
            }
        }
        catch (Exception e)
        {
            await JSRuntime.InvokeVoidAsync("SomethingWentWrong");
        }
    }

    /// <summary>
    /// Updates the deck loaded by EditTournamentDeck. It uses the same size check and card id lists
    /// as AddDeck, but leaves Created, the owner and the lock flags as they were loaded. Only
    /// Updated changes, and the duelist link is not touched.
    /// </summary>
    public async Task EditDeck()
    {
        try
        {
            var mainDeck = CurrentCardList.CountMainDeck();
            if (mainDeck >= CurrentGameplay.MinDeck && mainDeck <= CurrentGameplay.MainDeck)
            {
                currentDeck.CardIDList = CurrentCardList.Select(c => c.CardId).ToList();
                currentDeck.Updated = DateTime.UtcNow;
                currentDeck.SideDeckCardIDList = SideDeckCardList?.Select(c => c.CardId).ToList();

                currentDeck.CustomUser = null;
                currentDeck.CharacterSkill = null;
                currentDeck.DeckArchetype = null;
                currentDeck.GameplayType = null;
                if (tournamentDetailsPage.Tournaments.NoSideDeck)
                {
                    currentDeck.SideDeckCardIDList = new List<int>();
                }

                await _deckService.EditDeck(currentDeck);
                IsOpenDeckEditor = false;
                await GetNewData();
                StateHasChanged();
                await JSRuntime.InvokeVoidAsync("UserAddDeck");
            }
            else
            {
                await JSRuntime.InvokeVoidAsync("UserDeckMissing");
            }
        }
        catch (Exception e)
        {
            await JSRuntime.InvokeVoidAsync("SomethingWentWrong");
        }
    }

    /// <summary>
    /// Disposes the Persist registration when the component is removed.
    /// </summary>
    void IDisposable.Dispose()
    {
        persistingSubscription.Dispose();
    }
}
