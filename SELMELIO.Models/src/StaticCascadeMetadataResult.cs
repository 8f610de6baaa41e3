/*
 * Carries only a response's result code, typed as an integer.
 */
namespace SELMELIO.Models
{
    public class StaticCascadeMetadataResult
    {
        public int _APP_RESULT_OPT_CODE { get; set; }
    }
}
