/*
 * Prism aggregator event whose payload is an untyped Object.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace RenbeRia.Silverlight.Play.Common.Events
{
    public class DeviceUnregisteredEvent : CompositePresentationEvent<Object>
    {
    }
}
