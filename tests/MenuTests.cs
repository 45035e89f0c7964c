/*
 * Checks MenuViewModel. The menu button toggles the menu between Hidden and Visible, and each of
 * the four item commands raises MenuTouched with its EAction and hides the menu again.
 */
using System.Collections.Generic;
using Launcher.ViewModels.UiElements;
using Norbezo.Models;
using Norbezo.Models.LockedMenu;
using Xunit;

namespace Launcher.Tests
{
    public class MenuTests
    {
        [Fact]
        public void MenuButtonShowsAndHidesTheMenu()
        {
            var menu = new MenuViewModel();
            Assert.Equal(EVisibility.Hidden, menu.MenuVisibility);

            menu.MenuTouchCommand.Execute(null);
            Assert.Equal(EVisibility.Visible, menu.MenuVisibility);

            menu.MenuTouchCommand.Execute(null);
            Assert.Equal(EVisibility.Hidden, menu.MenuVisibility);
        }

        [Fact]
        public void EachItemAsksForItsActionAndHidesTheMenu()
        {
            var menu = new MenuViewModel();
            var actions = new List<EAction>();
            menu.MenuTouched += (sender, action) => actions.Add(action);

            foreach (var command in new[] { menu.SettingTouchCommand, menu.CloseTouchCommand, menu.RebootTouchCommand, menu.ShutdownTouchCommand })
            {
                // The menu is opened before each item, so each pass proves that this item hides
                // it.
                menu.MenuTouchCommand.Execute(null);
                command.Execute(null);
                Assert.Equal(EVisibility.Hidden, menu.MenuVisibility);
            }

            // One action per item, in the order touched, so each item raises its event exactly
            // once.
            Assert.Equal(new[] { EAction.OpenSetting, EAction.CloseApp, EAction.Reboot, EAction.Shutdown }, actions);
        }
    }
}
