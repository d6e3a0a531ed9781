using InterfaceService.Services;
using Majorsoft.Blazor.Components.Loading;
using Majorsoft.Blazor.Components.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using ShareComponent.Shared;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;

namespace TournamentDetails
{
    public partial class TournamentDetails : ComponentBase, IDisposable
    {

    }
}
