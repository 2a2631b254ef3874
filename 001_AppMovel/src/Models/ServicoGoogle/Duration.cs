/*
 * Duration pair: a display text plus a whole-number value.
 */
namespace AppMovel.Models.ServicoGoogle
{
    public class Duration
    {
        public string text { get; set; }
        public int value { get; set; }
    }
}
