/*
 * Extension that changes how a BottomNavigationView shifts. It takes the view's first child as the
 * menu view and sets that menu's private mShiftingMode field through Java reflection. It then sets
 * each item's own shifting mode and asks the menu to rebuild so the changes show.
 */
using System;
using Android.Graphics.Drawables;
using Android.Support.Design.Internal;
using Android.Support.Design.Widget;
using Android.Views;
using Java.Lang.Reflect;

namespace RendaRen.Droid
{
    public static class AndroidHelpers
    {
        public static void SetShiftMode(this BottomNavigationView bottomNavigationView, bool enableShiftMode, bool enableItemShiftMode)
        {
            try
            {
                var menuView = bottomNavigationView.GetChildAt(0) as BottomNavigationMenuView;

                if (menuView == null)
                {
                    return;
                }

                // The field is opened only for this one write and then closed again. If the field
                // does not exist, the exception is caught below and the remaining steps are
                // skipped.
                var shiftingMode = menuView.Class.GetDeclaredField("mShiftingMode");
                shiftingMode.Accessible = true;
                shiftingMode.SetBoolean(menuView, enableShiftMode);
                shiftingMode.Accessible = false;
                shiftingMode.Dispose();

                for (int i = 0; i < menuView.ChildCount; i++)
                {
                    var item = menuView.GetChildAt(i) as BottomNavigationItemView;

                    if (item != null)
                    {
                        item.SetShiftingMode(enableItemShiftMode);
                        // Re-applies the item's current checked state so it is drawn under the new
                        // mode.
                        item.SetChecked(item.ItemData.IsChecked);
                    }
                }

                // Rebuilds the menu view so the new shifting modes take effect.
                menuView.UpdateMenuView();
            }
            catch (Exception)
            {

            }
        }

    }
}
