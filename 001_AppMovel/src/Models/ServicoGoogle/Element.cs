/*
 * One result cell: distance, duration and its status string.
 */
namespace AppMovel.Models.ServicoGoogle
{
    public class Element
    {
        public Distance distance { get; set; }
        public Duration duration { get; set; }
        public string status { get; set; }
    }
}
