/*
 * Item descriptor equal to another ItemDesc when their string Ids are equal by ordinal comparison.
 */
using System;
using RenbeRia.Silverlight.Play.Common.Models;

namespace RenbeRia.Silverlight.Play.Common.Models
{
    public class ItemDesc : IEquatable<ItemDesc>
    {
        public string Id { get; set; }

        public bool Equals(ItemDesc other)
        {
            return other.Id == Id;
        }
    }
}
