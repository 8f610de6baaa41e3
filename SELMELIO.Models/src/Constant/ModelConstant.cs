/*
 * Defines two compile-time string constants shared by model code.
 */
namespace SELMELIO.Models.Constant
{
    public class ModelConstant
    {
        /// <summary>
        /// Const values are compiled into callers, so changing one needs dependents rebuilt.
        /// </summary>
        public const string BOOKGEN3 = "30";
        public const string BOOKGEN35 = "35";
    }
}
