/*
 * Player subclass whose Dispose override only passes the call to the base player's Dispose.
 */
using Microsoft.SilverlightMediaFramework.Core;

namespace RenbeRia.Silverlight.Play.TV.Views
{
    public class MyPlayer : SMFPlayer
    {
        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
