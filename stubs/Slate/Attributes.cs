// Stand-in for Slate's clip attributes (Slate cutscene sequencer: plain attributes that keep their values).
using System;

namespace Slate
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NameAttribute : Attribute
    {
        public readonly string name;

        public NameAttribute(string name) { this.name = name; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DescriptionAttribute : Attribute
    {
        public readonly string description;

        public DescriptionAttribute(string description) { this.description = description; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CategoryAttribute : Attribute
    {
        public readonly string category;

        public CategoryAttribute(string category) { this.category = category; }
    }

    /// <summary>The track types a clip can be placed on.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AttachableAttribute : Attribute
    {
        public AttachableAttribute(params Type[] types) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RequiredAttribute : Attribute { }

    /// <summary>A field that a clip's curves can animate, within min..max.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AnimatableParameterAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public AnimatableParameterAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
