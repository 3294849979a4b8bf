/*
 * A wrapper type that adds no members of its own and hands its DisplayObject straight to
 * CommonDisplayObject's constructor.
 */
using RenbeRia.Silverlight.Play.Common.Models;
using RenbeRia.Silverlight.Play.Common.Utils;
using Microsoft.Practices.Prism.ViewModel;
namespace RenbeRia.Silverlight.Play.Fav
{
    public class CamDisplayObject : CommonDisplayObject
    {
        public CamDisplayObject(DisplayObject displayObject) : base(displayObject) { }
    }
}
