using InterfaceService.Services;
using Majorsoft.Blazor.Components.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using ShareComponent.Extension;
using ShareComponent.View;
using ShareLoading;
using SharedTournament.Interface;
using System.Linq.Expressions;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;

namespace TournamentDetails
{
    public partial class TournamentDetails
    {
        public string Image;
        ModalDialog _teamRegisterDialog;
        /// <summary>
        /// True shows the team list; false shows the create-or-join choice.
        /// </summary>
        public bool OpenSelectTeam;
        /// <summary>
        /// When true, the dialog shows English texts; when false, Vietnamese.
        /// </summary>
        public bool IsSelroRel;
        public bool IsLoadingTeam;
        public bool IsLoadingRegisterTeam;
        /// <summary>
        /// While true, only SelectedTeam keeps its join button, so no second join can start.
        /// </summary>
        public bool IsLoadingJoinTeam;
    }
}
