/*
 * Flag button view model that adds no members to BaseButtonViewModel.
 */
using Norbezo.ViewModels;

namespace Launcher.ViewModels.UiElements.Buttons
{
    public class FlagButtonViewModel : BaseButtonViewModel
    {
    }
}
