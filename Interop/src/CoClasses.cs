/*
 * The coclass interfaces that the collection interfaces hand out. Only the real API implements
 * them; no part of this project calls their members, so they are declared without any.
 */
namespace QUAREVIA
{
    public interface QUAREVIASubMinuteBars { }

    public interface QUAREVIATFlowBars { }

    public interface QUAREVIATicks { }

    public interface QUAREVIATimedBars { }

    public interface QUAREVIATradeExit { }

    public interface QUAREVIATradeExitDefinition { }

    public interface QUAREVIATradingSystemDefinition { }

    public interface QUAREVIATradingSystemTradeDefinition { }
}
