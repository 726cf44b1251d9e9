/*
 * Holds an optional request identifier for an error view.
 */
namespace QAMARI.Models
{
    public class ErrorViewModel
    {
        public string? RequestId { get; set; }
    }
}
