/*
 * Enumerations for where a variable lives, which arithmetic operation is applied to it, and
 * whether its value is numeric or a percentage.
 */
namespace AntWar.Model
{
    public enum VariableContext
    {
        /// <remarks/>
        Player,

        /// <remarks/>
        Resources,

        /// <remarks/>
        BonusResources,

        /// <remarks/>
        Variable
    }

    /// <summary>
    /// Each operation carries its display symbol in a Description attribute, which can be read
    /// through reflection.
    /// </summary>
    public enum VariableOperation
    {
        /// <remarks/>
        [System.ComponentModel.DescriptionAttribute("+")]
        Increment,

        /// <remarks/>
        [System.ComponentModel.DescriptionAttribute("×")]
        Multiply,

        /// <remarks/>
        [System.ComponentModel.DescriptionAttribute("÷")]
        Divide,

        /// <remarks/>
        [System.ComponentModel.DescriptionAttribute("=")]
        Assign,
    }

    public enum ValueType
    {
        Numeric,
        Percentage
    }

}
