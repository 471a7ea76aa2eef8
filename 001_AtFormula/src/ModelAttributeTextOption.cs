/*
 * Holds which attribute a model attribute text shows: a property type plus one key for the system
 * case and a separate key for the user case. Every setter goes through SetProperty, so bound views
 * are told about each change.
 */
using AtFormula.Metadata;

namespace AtFormula
{
    /// <summary>
    /// モデル属性テキストのオプション：部品のシステム属性またはユーザー属性を表示する。
    /// </summary>
    public class ModelAttributeTextOption : TextWidgetOption<ModelAttributeTextInfo>
    {
        /// <summary>
        /// Changing PropertyType leaves both keys untouched, so switching between system and user
        /// keeps the key last chosen for each.
        /// </summary>
        private PropertyType _propertyType;
        private string _propertyKeyAsSystemProperty;
        private string _propertyKeyAsUserProperty;

        public ModelAttributeTextOption(AtWidget widget)
            : base(widget)
        {
        }

        public PropertyType PropertyType { get => _propertyType; set => SetProperty(ref _propertyType, value); }

        public string PropertyKeyAsSystemProperty { get => _propertyKeyAsSystemProperty; set => SetProperty(ref _propertyKeyAsSystemProperty, value); }

        public string PropertyKeyAsUserProperty { get => _propertyKeyAsUserProperty; set => SetProperty(ref _propertyKeyAsUserProperty, value); }
    }
}
