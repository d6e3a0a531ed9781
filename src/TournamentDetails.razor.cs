/*
 * Holds the tournament details page state: metadata text, loading flags, dialog references and the
 * data behind a team registration dialog. Typing in the user picker searches by the filter and
 * fills userList. Choosing a username searches again, keeps exact matches, and appends each user
 * not yet aggregated to AggregatedList as a Duelist carrying only CustomUserId. TournamentUsers
 * builds a team's places from SelectDuelList, padded with empty entries up to the team size.
 */
using Blazored.LocalStorage;
using Majorsoft.Blazor.Components.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;
using Radzen;
using System;
using System.Net.Http.Json;
using System.Linq.Expressions;
using InterfaceService.Services;
using Radzen.Blazor;
using ShareLoading;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;

namespace TournamentDetails;

public partial class TournamentDetails : ComponentBase, IDisposable
{
    public string Title;
    public string Description;
    public string Keywords;
    public string Image;

    private bool _modalAnimate = true;
    protected ModalDialog _dialog;
    protected ModalDialog _teamRegisterDialog;
    public bool OpenSelectTeam;
    public bool IsMetaDuelist = false;

    public bool IsLoadingTeam = false;
    public bool IsLoadingRegisterTeam = false;
    public bool IsLoadingJoinTeam = false;
    public bool IsDownloading = false;
    public bool IsLoadingYDK = false;
    public bool IsLoadingEDOPro = false;

    public int ReUsedTotalPage = 0;
    public int ReUsedCurrentPage = 1;
    public bool IsLoadingReUsedDeck = false;

    public bool IsLoading = true;
    private PersistingComponentStateSubscription persistingSubscription;

    public AuthenticationState authentication;

    // Register Team dialog
    public List<CustomUser> userList = new();
    public List<Duelist> AggregatedList = new();
    public List<Duelist> SelectedUserList => tournamentDetailsPage.UserList;
    public bool NotLoadingRegisteredTeam => !IsLoadingTeam;
    public bool NotFullyRegistered => tournamentDetailsPage.CanCreateTeam;
    public bool IsLoadingUserName = false;
    /// <summary>
    /// Falls back to a new Duelist so callers never read null, but each read builds a fresh
    /// instance while the page's Duelist is null.
    /// </summary>
    public Duelist duelist => tournamentDetailsPage.Duelist ?? new Duelist();

    /// <summary>
    /// The places of the signed-in captain's team: a member's name, or empty for an open place.
    /// </summary>
    public TournamentUsers TournamentUsers
    {
        get
        {
            // Members share the page Duelist's CompetitorId, and ordering by Id keeps the places
            // in the same order on every read.
            var members = SelectDuelList.Where(c => c.CompetitorId == tournamentDetailsPage.Duelist?.CompetitorId).OrderBy(c => c.Id);
            var places = members.Select(c => new TournamentUser { Username = c.CustomUser?.Username, Name = c.CustomUser?.ShowName }).ToList();
            // Pads up to UserPerTeam, e.g. 2 members with UserPerTeam 3 give two named places and
            // one empty one; extra members are not trimmed.
            while (places.Count < TournamentType.UserPerTeam)
            {
                places.Add(new TournamentUser());
            }
            return new TournamentUsers { AddUsers = places };
        }
    }

    private async Task OnLoadUserData(LoadDataArgs args)
    {
        // Blank or whitespace filters skip the search and leave the previous userList in place.
        if (!string.IsNullOrWhiteSpace(args.Filter))
        {
            userList = await _userService.SearchUserByUsername(args.Filter);
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task OnChangeSelectUserName(object value)
    {
        IsLoadingUserName = true;
        // Keeps only entries whose Username equals the chosen value exactly.
        var chosen = (await _userService.SearchUserByUsername(value?.ToString())).Where(c => c.Username == value?.ToString());
        // Users already in AggregatedList by CustomUserId are skipped, so choosing the same name
        // twice adds no duplicate.
        foreach (var user in chosen.Where(c => !AggregatedList.Exists(d => d.CustomUserId == c.Id)))
        {
            // Removing before adding leaves one entry per Id in userList, moved to the end.
            userList.RemoveAll(c => c.Id == user.Id);
            userList.Add(user);
            AggregatedList.Add(new Duelist { CustomUserId = user.Id });
        }
        IsLoadingUserName = false;
    }
}
