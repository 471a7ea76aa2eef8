/*
 * Holds the value-type rules used when widgets are wired together. Each DataType maps to a private
 * marker class, and those classes form an inheritance tree. Compatibility is answered by comparing
 * class ancestry, not by a hand-written table. TAInterface pairs a value type with how the value
 * is supplied and an optional fixed value, and WidgetActionArg builds on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AtFormula.Metadata
{
    public static class ValueTypeCompatibilityChecker
    {
        /// <summary>
        /// True when both types are mapped and self's class equals the expected class or derives
        /// from it. For example, Text.Is(String) is true because _TextClass derives from
        /// _StringClass, String.Is(Text) is false, and every mapped type Is(Any). A DataType absent
        /// from the map is never compatible, not even with itself.
        /// </summary>
        public static bool Is(this DataType self, DataType expected)
        {
            return _dic.ContainsKey(self) && _dic.ContainsKey(expected) && (_dic[self] == _dic[expected] || (_dic[self].IsSubclassOf(_dic[expected])));
        }

        /// <summary>
        /// Each key maps to one marker class. A new DataType needs an entry here and a marker class
        /// placed under the right parent, or Is returns false for it.
        /// </summary>
        private static Dictionary<DataType, Type> _dic = new Dictionary<DataType, Type>
        {
            { DataType.Any, typeof(_ValueTypeClass) },
            { DataType.String, typeof(_StringClass) },
            { DataType.Model3D, typeof(_Model3DObjectClass) },
            { DataType.Text, typeof(_TextClass) },
            { DataType.MultiLineText, typeof(_MultiLineTextClass) },
            { DataType.PersistId, typeof(_PersistIdClass) },
            { DataType.Object, typeof(_ObjectClass) },
            { DataType.PMIObject, typeof(_PMIObjectClass) },
            { DataType.ModelViewObject, typeof(_ModelViewObjectClass) },
            { DataType.PrimitiveValueObject, typeof(_PrimitiveValueObjectClass) },
            { DataType.ObjectOfUserAttrs, typeof(_ObjectOfUserAttrsClass) },
            { DataType.Array, typeof(_ArrayClass) },
            { DataType.ArrayOfObject, typeof(_ArrayOfObjectClass) },
            { DataType.ArrayOfPrimitiveValueObject, typeof(_ArrayOfPrimitiveValueObjectClass) },
            { DataType.ArrayOfComponentProperty, typeof(_ArrayOfComponentPropertyClass) },
            { DataType.ArrayOfModelView, typeof(_ArrayOfModelViewClass) },
            { DataType.ArrayOfPMI, typeof(_ArrayOfPMIClass) },
            { DataType.ArrayOfPMIText, typeof(_ArrayOfPMITextClass) },
            { DataType.Image, typeof(_ImageClass) },
            { DataType.ViewImage, typeof(_ViewImageClass) },
            { DataType.StaticImage, typeof(_StaticImageClass) },
        };

        /// <summary>
        /// Root marker for Any; every other marker derives from it, directly or through another
        /// marker.
        /// </summary>
        private class _ValueTypeClass
        {
        }

        private class _StringClass : _ValueTypeClass
        {
        }

        private class _TextClass : _StringClass
        {
        }

        private class _MultiLineTextClass : _StringClass
        {
        }

        private class _PersistIdClass : _StringClass
        {
        }

        private class _ObjectClass : _ValueTypeClass
        {
        }

        /// <summary>
        /// Model3D sits under Object, so a 3D model value satisfies an Object expectation but not a
        /// String one.
        /// </summary>
        private class _Model3DObjectClass : _ObjectClass
        {
        }

        private class _PMIObjectClass : _ObjectClass
        {
        }

        private class _PrimitiveValueObjectClass : _ObjectClass
        {
        }

        private class _ObjectOfUserAttrsClass : _ObjectClass
        {
        }

        private class _ArrayClass : _ValueTypeClass
        {
        }

        /// <summary>
        /// Every array-of kind derives from this class, so each is accepted where ArrayOfObject or
        /// Array is expected, but two different array kinds never match each other.
        /// </summary>
        private class _ArrayOfObjectClass : _ArrayClass
        {
        }

        private class _ArrayOfPrimitiveValueObjectClass : _ArrayOfObjectClass
        {
        }

        private class _ArrayOfComponentPropertyClass : _ArrayOfObjectClass
        {
        }

        private class _ArrayOfModelViewClass : _ArrayOfObjectClass
        {
        }

        private class _ArrayOfPMIClass : _ArrayOfObjectClass
        {
        }

        private class _ArrayOfPMITextClass : _ArrayOfObjectClass
        {
        }

        private class _ModelViewObjectClass : _ObjectClass
        {
        }

        /// <summary>
        /// ViewImage and StaticImage both derive from Image, which is itself an Object.
        /// </summary>
        private class _ImageClass : _ObjectClass
        {
        }

        private class _ViewImageClass : _ImageClass
        {
        }

        private class _StaticImageClass : _ImageClass
        {
        }
    }

    /// <summary>
    /// Describes one typed slot: its DataType, how its value is supplied, and FixedValue, which
    /// SetListener passes on when InputType is Fixed.
    /// </summary>
    public class TAInterface
    {
        public DataType ValueType { get; set; }
        public InputType InputType { get; set; }
        public string FixedValue { get; set; }
    }
}
