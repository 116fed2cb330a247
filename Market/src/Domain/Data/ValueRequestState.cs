/*
 * Where a requested market value stands: not asked for, on its way, or there to be read.
 */
namespace QUAREVIA.Market.Domain.Data
{
    public enum ValueRequestState
    {
        NotRequested,
        InProgress,
        Ready
    }
}
