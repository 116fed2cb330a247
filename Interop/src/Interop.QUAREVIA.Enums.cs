/*
 * Declares only enumerations, with no methods or shared state. Callers pass these int-backed codes
 * through the COM interface so both sides agree on each number. Most lists count up from zero and
 * hold one choice at a time. Several use powers of two so members can be combined with bitwise OR
 * and tested with AND. Lists that look alike often use different numbers, so map values between
 * enums by name rather than by cast. The default of each enum is its zero member, which is not
 * always an undefined or neutral one, and some enums have no zero member at all.
 */
namespace QUAREVIA {
    
    /// <summary>
    /// mfdlSnapshot is zero, so a field left at its default selects mfdlSnapshot rather than
    /// mfdlSnapshotAndUpdates.
    /// </summary>
    public enum eManualFillsDataLevel
    {
        mfdlSnapshot = 0,
        
        mfdlSnapshotAndUpdates = 1,
    }
    
    /// <summary>
    /// msFast is zero, so code that reads an unset default(eMarketState) sees msFast, not msNormal.
    /// </summary>
    public enum eMarketState
    {
        msFast = 0,
        
        msNormal = 1,
    }
    
    /// <summary>
    /// These are single choices, not bits. octUndefined is zero and is what an unset field holds.
    /// </summary>
    public enum eOrderCancelationType
    {
        octUndefined = 0,
        
        octCancelAllLegOrders = 1,
        
        octCancelPrimaryLegOrders = 2,
    }
    
    /// <summary>
    /// Sequential codes 0 to 8, one duration per order. odGoodTillTime sits at 8 after odATC, so
    /// ordering by value does not keep the good-till kinds together. Test durations by name rather
    /// than by numeric range.
    /// </summary>
    public enum eOrderDuration
    {
        odUndefined = 0,
        
        odDay = 1,
        
        odGoodTillDate = 2,
        
        odGoodTillCanceled = 3,
        
        odFOK = 4,
        
        odFAK = 5,
        
        odATO = 6,
        
        odATC = 7,
        
        odGoodTillTime = 8,
    }
    
    /// <summary>
    /// Event codes 0 to 36 run without gaps. They do not share numbers with eOrderStatus:
    /// oeRejectGW is 9 while osRejectGW is 3, and oeFill is 20 while osFilled is 11. Casting an
    /// event to a status therefore gives the wrong member.
    /// </summary>
    public enum eOrderEvent
    {
        oeUndefined = 0,
        
        oeInQueue = 1,
        
        oeCancelSent = 2,
        
        oeModifySent = 3,
        
        oeQueueTimeout = 4,
        
        oeCancelQueueTimeout = 5,
        
        oeModifyQueueTimeout = 6,
        
        oeInClient = 7,
        
        oeInTransit = 8,
        
        oeRejectGW = 9,
        
        oeAckPlace = 10,
        
        oeInTransTmout = 11,
        
        oeRejectFCM = 12,
        
        oeExpired = 13,
        
        oeInCan = 14,
        
        oeInMod = 15,
        
        oeInModTmout = 16,
        
        oeInCanTmout = 17,
        
        oeAckMod = 18,
        
        oeAckCan = 19,
        
        oeFill = 20,
        
        oeRejMod = 21,
        
        oeRejCan = 22,
        
        oePark = 23,
        
        oeLinkChg = 24,
        
        oeFillMod = 25,
        
        oeDisconnected = 26,
        
        oeFillCan = 27,
        
        oeFillBust = 28,
        
        oeActiveAt = 29,
        
        oeSyntheticActivated = 30,
        
        oeRemoved = 31,
        
        oeRejLinkChg = 32,
        
        oeSyntheticFailed = 33,
        
        oeSyntheticOverFill = 34,
        
        oeSyntheticHang = 35,
        
        oeInfoChanged = 36,
    }
    
    /// <summary>
    /// Each instruction after oeiUndefined is its own bit, so several can be set at once. For
    /// example, oeiAllOrNothing | oeiIceberg is 1 + 4 = 5. The enum has no Flags attribute, so
    /// ToString on such a combination prints the number 5 rather than member names.
    /// </summary>
    public enum eOrderExecutionInstruction
    {
        oeiUndefined = 0,
        
        oeiAllOrNothing = 1,
        
        oeiTrailing = 2,
        
        oeiIceberg = 4,
        
        oeiQTS = 8,
        
        oeiFunari = 16,
        
        oeiMIT = 32,
    }
    
    /// <summary>
    /// Local states 0 to 9 do not line up with eOrderStatus or eOrderEvent. For example,
    /// olsInClient is 6, osInClient is 1 and oeInClient is 7.
    /// </summary>
    public enum eOrderLocalState
    {
        olsNotSent = 0,
        
        olsInQueue = 1,
        
        olsQueueTimeout = 2,
        
        olsModifySent = 3,
        
        olsCancelSent = 4,
        
        olsActivateSent = 5,
        
        olsInClient = 6,
        
        olsAtGW = 7,
        
        olsRemoved = 8,
        
        olsStrategyPending = 9,
    }
    
    /// <summary>
    /// Property identifiers run from 0 to 53 with no gaps. A loop from opOrderType to opAlgorithmID
    /// therefore visits every member exactly once, and a new member must take 54 to keep that true.
    /// </summary>
    public enum eOrderProperty
    {
        opOrderType = 0,
        
        opAccountID = 1,
        
        opInstrumentName = 2,
        
        opLimitPrice = 3,
        
        opStopPrice = 4,
        
        opDurationType = 5,
        
        opGTDTime = 6,
        
        opSide = 7,
        
        opQuantity = 8,
        
        opVisibleQuantity = 9,
        
        opAggressive = 10,
        
        opExecutionInstructions = 11,
        
        opParked = 12,
        
        opSynthetic = 13,
        
        opGUID = 14,
        
        opUEName = 15,
        
        opOrderID = 16,
        
        opOriginalOrderID = 17,
        
        opExchangeConf = 18,
        
        opGWStatus = 19,
        
        opState = 20,
        
        opPlaceTime = 21,
        
        opFilledQuantity = 22,
        
        opFilledCount = 23,
        
        opAverageFillPrice = 24,
        
        opErrorFlag = 25,
        
        opTimeActiveAt = 26,
        
        opLastEvent = 27,
        
        opLastEventID = 28,
        
        opEventTimestamp = 29,
        
        opEventServerTimestamp = 30,
        
        opRemainingQuantity = 31,
        
        opTrailingOffset = 32,
        
        opLastTrailingTime = 33,
        
        opTrailingLimitPrice = 34,
        
        opTrailingStopPrice = 35,
        
        opCQGID = 36,
        
        opUserName = 37,
        
        opTraderID = 38,
        
        opTriggerQuantity = 39,
        
        opPreferredTrailingPeg = 40,
        
        opDescription = 41,
        
        opStrategyOrderGUID = 42,
        
        opExecutionPattern = 43,
        
        opLastFillTime = 44,
        
        opCanceledTime = 45,
        
        opCancelationInstruction = 46,
        
        opTradingExpression = 47,
        
        opCompoundOrderID = 48,
        
        opCompoundOrderGUID = 49,
        
        opIsCareOrder = 50,
        
        opCareOrderIDs = 51,
        
        opOrderCheckMark = 52,
        
        opAlgorithmID = 53,
    }
    
    /// <summary>
    /// osdBuy 1 and osdSell 2 match osftBuy and osftSell in eOrderSideFilter, so a side can be cast
    /// straight into a filter. A filter of osftAll cast back gives 3, which is no eOrderSide
    /// member. These values do not match eTradeSide, where tsBuy is 0 and tsSell is 1.
    /// </summary>
    public enum eOrderSide
    {
        osdUndefined = 0,
        
        osdBuy = 1,
        
        osdSell = 2,
    }
    
    /// <summary>
    /// osftAll is 3, the OR of osftBuy and osftSell. A side cast into this enum can be tested with
    /// (filter &amp; side) != 0: with osftAll, 3 &amp; 1 and 3 &amp; 2 are both non-zero. There is
    /// no zero member, so default(eOrderSideFilter) matches no side.
    /// </summary>
    public enum eOrderSideFilter
    {
        osftBuy = 1,
        
        osftSell = 2,
        
        osftAll = 3,
    }
    
    /// <summary>
    /// Order statuses 0 to 16 without gaps, used as single choices, not flags. osNotSent is zero,
    /// so a status never set reads as not sent.
    /// </summary>
    public enum eOrderStatus
    {
        osNotSent = 0,
        
        osInClient = 1,
        
        osInTransit = 2,
        
        osRejectGW = 3,
        
        osInOrderBook = 4,
        
        osInTransitTimeout = 5,
        
        osRejectFCM = 6,
        
        osExpired = 7,
        
        osInCancel = 8,
        
        osInModify = 9,
        
        osCanceled = 10,
        
        osFilled = 11,
        
        osParked = 12,
        
        osDisconnected = 13,
        
        osContingent = 14,
        
        osBusted = 15,
        
        osActiveAt = 16,
    }
    
    /// <summary>
    /// Sequential values, not bits, so filters cannot be combined. For example, osfNotFinal |
    /// osfFinal is 1 | 2 = 3, which is osfFilled, not a union of the two.
    /// </summary>
    public enum eOrderStatusFilter
    {
        osfAll = 0,
        
        osfNotFinal = 1,
        
        osfFinal = 2,
        
        osfFilled = 3,
        
        osfException = 4,
        
        osfParked = 5,
        
        osfCanceled = 6,
    }
    
    /// <summary>
    /// otpUndefined is 3, not zero, so default(eOrderTrailingPeg) is otpBestBid. To mark a peg as
    /// undefined, otpUndefined must be set explicitly.
    /// </summary>
    public enum eOrderTrailingPeg
    {
        otpBestBid = 0,
        
        otpBestAsk = 1,
        
        otpLastTrade = 2,
        
        otpUndefined = 3,
    }
    
    /// <summary>
    /// otUndefined is zero, and the order types that follow are single choices numbered 1 to 4.
    /// </summary>
    public enum eOrderType
    {
        otUndefined = 0,
        
        otMarket = 1,
        
        otLimit = 2,
        
        otStop = 3,
        
        otStopLimit = 4,
    }
    
    public enum ePfBoxUnits
    {
        pfbuPrice = 0,
        
        pfbuTicks = 1,
    }
    
    /// <summary>
    /// Sequential codes 0 to 6; pfdsTicks is the default.
    /// </summary>
    public enum ePfDataSource
    {
        pfdsTicks = 0,
        
        pfds1Min = 1,
        
        pfds5Min = 2,
        
        pfds15Min = 3,
        
        pfds30Min = 4,
        
        pfds60Min = 5,
        
        pfdsDaily = 6,
    }
    
    public enum ePositionDetailing
    {
        pdNoTrades = 0,
        
        pdOpenTrades = 1,
        
        pdAllTrades = 2,
    }
    
    /// <summary>
    /// The levels rise by one, so level &gt;= pslSnapshot holds for both pslSnapshot and
    /// pslSnapshotAndUpdates.
    /// </summary>
    public enum ePositionSubscriptionLevel
    {
        pslNoPositions = 0,
        
        pslSnapshot = 1,
        
        pslSnapshotAndUpdates = 2,
    }
    
    public enum ePriceMode
    {
        pmBidsAsks = 0,
        
        pmTradesOnly = 1,
    }
    
    /// <summary>
    /// Bit values: psMarketState, psNetChange and psTotalVolumes all together are 1 + 2 + 4 = 7.
    /// psNone at zero means no bit is set.
    /// </summary>
    public enum ePropertySubscriptionLevel
    {
        psNone = 0,
        
        psMarketState = 1,
        
        psNetChange = 2,
        
        psTotalVolumes = 4,
    }
    
    /// <summary>
    /// Sequential, not bits. qsQuotes | qsBBA gives 3, which names no member.
    /// </summary>
    public enum eQuoteSubscriptionLevel
    {
        qsNone = 0,
        
        qsQuotes = 1,
        
        qsBBA = 2,
    }
    
    /// <summary>
    /// Quote kinds 0 to 16 without gaps; qtAsk is zero, so an unset quote type reads as qtAsk.
    /// These numbers differ from eTickPriceType, where the ask is 128.
    /// </summary>
    public enum eQuoteType
    {
        qtAsk = 0,
        
        qtBid = 1,
        
        qtTrade = 2,
        
        qtSettlement = 3,
        
        qtCohUndAsk = 4,
        
        qtCohUndBid = 5,
        
        qtDayOpen = 6,
        
        qtDayHigh = 7,
        
        qtDayLow = 8,
        
        qtImpliedAsk = 9,
        
        qtImpliedBid = 10,
        
        qtOutrightAsk = 11,
        
        qtOutrightBid = 12,
        
        qtYesterdaySettlement = 13,
        
        qtIndicativeOpen = 14,
        
        qtTodayMarker = 15,
        
        qtMarker = 16,
    }
    
    /// <summary>
    /// rsBusy is zero and therefore the default. rsNotReady comes after rsReady, so the values are
    /// not ordered from worst to best.
    /// </summary>
    public enum eReadyStatus
    {
        rsBusy = 0,
        
        rsReady = 1,
        
        rsNotReady = 2,
    }
    
    public enum eReadyStatusCheck
    {
        rscOff = 0,
        
        rscOn = 1,
    }
    
    /// <summary>
    /// rsInProgress is zero, so an unset request status reads as in progress rather than as any
    /// final outcome.
    /// </summary>
    public enum eRequestStatus
    {
        rsInProgress = 0,
        
        rsSuccess = 1,
        
        rsFailed = 2,
        
        rsCanceled = 3,
    }
    
    /// <summary>
    /// Only 0 and 2 are defined, and 1 is unused. sfDailyFromIntraday can therefore be tested as a
    /// bit with (flags &amp; sfDailyFromIntraday) != 0.
    /// </summary>
    public enum eSessionFlag
    {
        sfUndefined = 0,
        
        sfDailyFromIntraday = 2,
    }
    
    /// <summary>
    /// ssSuccess is 1, and every other value, including zero, is a failure reason. A default status
    /// therefore reads as ssNoAvailableLoginService, so check for equality with ssSuccess rather
    /// than for non-zero.
    /// </summary>
    public enum eSessionStatus
    {
        ssNoAvailableLoginService = 0,
        
        ssSuccess = 1,
        
        ssInternalSystemError = 2,
        
        ssNotEnabled = 3,
        
        ssAuthorizationFailed = 4,
        
        ssAlreadyLoggedIn = 5,
        
        ssNotAuthenticated = 6,
        
        ssNoAvailableDataServers = 7,
        
        ssNoAvailableMetadataServers = 8,
        
        ssNoAvailableROMNumbers = 9,
        
        ssNoRemoteAPIPermission = 10,
    }
    
    /// <summary>
    /// One bit per day, descending from Sunday at 64 to Saturday at 1, so a set of days is their
    /// sum. For example, Monday to Friday is 32 + 16 + 8 + 4 + 2 = 62, and the whole week is 127.
    /// swdUndefined at zero means no day.
    /// </summary>
    public enum eSessionWeekDays
    {
        swdUndefined = 0,
        
        swdSunday = 64,
        
        swdMonday = 32,
        
        swdTuesday = 16,
        
        swdWednesday = 8,
        
        swdThursday = 4,
        
        swdFriday = 2,
        
        swdSaturday = 1,
    }
    
    public enum eStrategyRequestStatus
    {
        srsNotActive = 0,
        
        srsPending = 1,
        
        srsSuccess = 2,
        
        srsFailed = 3,
    }
    
    /// <summary>
    /// sstAll is 3, the OR of sstDefault 1 and sstCustom 2. There is no zero member, so
    /// default(eSymbolSessionType) matches none of them.
    /// </summary>
    public enum eSymbolSessionType
    {
        sstDefault = 1,
        
        sstCustom = 2,
        
        sstAll = 3,
    }
    
    /// <summary>
    /// Apart from stUndefined, every value is a single bit except stOption. stOption is 6, bits 2
    /// and 4 together, and no other member uses those bits.
    /// </summary>
    public enum eSymbolType
    {
        stUndefined = 0,
        
        stFuture = 1,
        
        stOption = 6,
        
        stStock = 8,
        
        stTreasury = 16,
        
        stCash = 32,
        
        stCurrency = 64,
        
        stIndex = 128,
        
        stReport = 256,
    }
    
    /// <summary>
    /// Each member's value equals its numeric suffix, so casting a level to int gives the level
    /// number, from 0 to 4.
    /// </summary>
    public enum eTFlowRequestDomVolumeLevel
    {
        dvLevel0 = 0,
        
        dvLevel1 = 1,
        
        dvLevel2 = 2,
        
        dvLevel3 = 3,
        
        dvLevel4 = 4,
    }
    
    public enum eTfAggregation
    {
        tfaBars = 0,
        
        tfaRange = 1,
        
        tfaSmoothing = 2,
    }
    
    /// <summary>
    /// tctRegular is zero, so a tick carries no correction unless one of the other three values is
    /// set.
    /// </summary>
    public enum eTickCorrectionType
    {
        tctRegular = 0,
        
        tctInsert = 1,
        
        tctDelete = 2,
        
        tctUpdate = 3,
    }
    
    /// <summary>
    /// tfDefault is 1, and tfBid through tfAskLow are the bits 2 to 64. tfAll is zero and has no
    /// bits, so Enum.HasFlag(tfAll) is always true; test for tfAll by equality.
    /// </summary>
    public enum eTickFilter
    {
        tfAll = 0,
        
        tfDefault = 1,
        
        tfBid = 2,
        
        tfAsk = 4,
        
        tfTrade = 8,
        
        tfSettlement = 16,
        
        tfBidHigh = 32,
        
        tfAskLow = 64,
    }
    
    /// <summary>
    /// tptTrade is zero, 64 and 128 are single bits, and tptSettlement is 192, both bits together.
    /// A bit test such as (value &amp; 64) != 0 is therefore true for both tptBid and
    /// tptSettlement; compare whole values instead.
    /// </summary>
    public enum eTickPriceType
    {
        tptTrade = 0,
        
        tptBid = 64,
        
        tptAsk = 128,
        
        tptSettlement = 192,
    }
    
    public enum eTicksRequestType
    {
        trtTimeRange = 0,
        
        trtSinceTime = 1,
        
        trtSinceTimeNotify = 2,
        
        trtCurrentNotify = 3,
    }
    
    /// <summary>
    /// Seven single choices from 0 to 6; tsctNoContinuation is zero and is the default.
    /// </summary>
    public enum eTimeSeriesContinuationType
    {
        tsctNoContinuation = 0,
        
        tsctStandard = 1,
        
        tsctStandardByMonth = 2,
        
        tsctActive = 3,
        
        tsctActiveByMonth = 4,
        
        tsctAdjusted = 5,
        
        tsctAdjustedByMonth = 6,
    }
    
    public enum eTimeSeriesSubscriptionLevel
    {
        tslEachTick = 0,
        
        tslEachBar = 1,
        
        tslEndOfBarAndPeriod = 2,
    }
    
    /// <summary>
    /// Time zone codes are spaced apart and not declared in numeric order. tzDateline is zero, so
    /// default(eTimeZone) is tzDateline, not tzUndefined.
    /// </summary>
    public enum eTimeZone
    {
        tzAfghanistan = 175,
        
        tzAlaskan = 3,
        
        tzArab = 150,
        
        tzArabian = 165,
        
        tzArabic = 158,
        
        tzAtlantic = 50,
        
        tzAUSCentral = 245,
        
        tzAUSEastern = 255,
        
        tzAzores = 80,
        
        tzCanadaCentral = 25,
        
        tzCapeVerde = 83,
        
        tzCaucasus = 170,
        
        tzCenAustralia = 250,
        
        tzCentralAmerica = 33,
        
        tzCentralAsia = 195,
        
        tzCentralEurope = 95,
        
        tzCentralEuropean = 100,
        
        tzCentralPacific = 280,
        
        tzCentral = 20,
        
        tzChina = 210,
        
        tzDateline = 0,
        
        tzEAfrica = 155,
        
        tzEAustralia = 260,
        
        tzEEurope = 115,
        
        tzESouthAmerica = 65,
        
        tzEastern = 35,
        
        tzEasternNoDST = 40,
        
        tzEgypt = 120,
        
        tzEkaterinburg = 180,
        
        tzFiji = 285,
        
        tzFLE = 125,
        
        /// <summary>
        /// tzGMT is 85, a separate code from the 90 shared by tzGreenwich and tzUTC.
        /// </summary>
        tzGMT = 85,
        
        tzGreenland = 73,
        
        tzGreenwich = 90,
        
        tzGTB = 130,
        
        tzHawaiian = 2,
        
        tzIndia = 190,
        
        tzIran = 160,
        
        tzJerusalem = 135,
        
        tzKorea = 230,
        
        tzMexico = 30,
        
        tzMexico2 = 13,
        
        tzMidAtlantic = 75,
        
        tzMountain = 10,
        
        tzMountainNoDST = 15,
        
        tzMyanmar = 203,
        
        tzNCentralAsia = 201,
        
        tzNepal = 193,
        
        tzNewZealand = 290,
        
        tzNewfoundland = 60,
        
        tzNorthAsiaEast = 227,
        
        tzNorthAsia = 207,
        
        tzPacificSA = 56,
        
        tzPacific = 4,
        
        tzRomance = 105,
        
        tzRussian = 145,
        
        tzSAEastern = 70,
        
        tzSAPacific = 45,
        
        tzSAWestern = 55,
        
        tzSamoa = 1,
        
        tzSEAsia = 205,
        
        tzMalayPeninsula = 215,
        
        tzSouthAfrica = 140,
        
        tzSriLanka = 200,
        
        tzTaipei = 220,
        
        tzTasmania = 265,
        
        tzTokyo = 235,
        
        tzTonga = 300,
        
        /// <summary>
        /// tzUTC and tzGreenwich are the same value, 90. ToString on 90 may return either name, and
        /// a switch cannot use both as case labels.
        /// </summary>
        tzUTC = 90,
        
        tzVladivostok = 270,
        
        tzWAustralia = 225,
        
        tzWCentralAfrica = 113,
        
        tzWEurope = 110,
        
        tzWestAsia = 185,
        
        tzWestPacific = 275,
        
        tzYakutsk = 240,
        
        /// <summary>
        /// tzUndefined is -1, the only negative member. All other codes lie between 0 and 300.
        /// </summary>
        tzUndefined = -1,
    }
    
    /// <summary>
    /// Output selectors run from 0 to 10 without gaps; they are sequential, not bits.
    /// </summary>
    public enum eTimedBarsRequestOutputs
    {
        tbrActualVolume = 0,
        
        tbrTickVolume = 1,
        
        tbrAskVolume = 2,
        
        tbrBidVolume = 3,
        
        tbrOpenInterest = 4,
        
        tbrContractVolume = 5,
        
        tbrCommodityVolume = 6,
        
        tbrContractTickVolume = 7,
        
        tbrCommodityTickVolume = 8,
        
        tbrContractOpenInterest = 9,
        
        tbrCommodityOpenInterest = 10,
    }
    
    /// <summary>
    /// Five bits from 1 to 16, with tccAll at 31, their sum. (changes &amp; tccAll) == tccAll
    /// therefore holds only when every category is set. There is no zero member for an empty set.
    /// </summary>
    public enum eTradeChangeCategory
    {
        tccSignalSet = 1,
        
        tccSignalReset = 2,
        
        tccQuantity = 4,
        
        tccPrice = 8,
        
        tccStopLimitPrice = 16,
        
        tccAll = 31,
    }
    
    public enum eTradeSide
    {
        tsBuy = 0,
        
        tsSell = 1,
        
        tsOff = 2,
    }
    
    public enum eTradingSystemBaseBar
    {
        bbBar = 0,
        
        bbConstantVolumeBar = 1,
        
        bbTFlowBar = 2,
        
        bbPointAndFigureBar = 3,
    }
    
    /// <summary>
    /// Parameter identifiers 0 to 8 without gaps, one per base-bar setting.
    /// </summary>
    public enum eTradingSystemBaseBarParameter
    {
        bbpVolumeLevel = 0,
        
        bbpVolumeType = 1,
        
        bbpIncludeFlatTicks = 2,
        
        bbpBoxSize = 3,
        
        bbpBoxUnits = 4,
        
        bbpReversal = 5,
        
        bbpDataSource = 6,
        
        bbpAggregation = 7,
        
        bbpAggregationLevel = 8,
    }
    
    public enum eTradingSystemCommissionType
    {
        tscmFixed = 0,
        
        tscmPerContract = 1,
    }
    
    /// <summary>
    /// Statistic identifiers 0 to 25 without gaps. tssTotalNetProfit is zero and therefore the
    /// default.
    /// </summary>
    public enum eTradingSystemStatistic
    {
        tssTotalNetProfit = 0,
        
        tssClosedNetProfit = 1,
        
        tssTotalTradeCount = 2,
        
        tssOpenPosition = 3,
        
        tssPercentLong = 4,
        
        tssAverageDuration = 5,
        
        tssAverageProfit = 6,
        
        tssAverageWin = 7,
        
        tssMaximumWin = 8,
        
        tssAverageLoss = 9,
        
        tssMaximumLoss = 10,
        
        tssMaxClosedDraw = 11,
        
        tssMaxDrawAmount = 12,
        
        tssMaxDrawDuration = 13,
        
        tssMaxConsecWins = 14,
        
        tssCurConsecWins = 15,
        
        tssMaxConsecLosses = 16,
        
        tssCurConsecLosses = 17,
        
        tssProfitToMaxDraw = 18,
        
        tssProfitLossRatio = 19,
        
        tssPercentWinners = 20,
        
        tssRemoveToNeutral = 21,
        
        tssTimePercentage = 22,
        
        tssCurDrawDown = 23,
        
        tssReturnRetracement = 24,
        
        tssLinearRegression = 25,
    }
    
    /// <summary>
    /// ufptInt is zero, so an unset parameter type reads as an integer.
    /// </summary>
    public enum eUserFormulaParameterType
    {
        ufptInt = 0,
        
        ufptDouble = 1,
        
        ufptString = 2,
        
        ufptChoice = 3,
    }
    
    public enum eYieldCompound
    {
        ycDefault = 0,
        
        ycAnnual = 1,
        
        ycSemiAnnual = 2,
    }
    
    /// <summary>
    /// ymDefault is zero, as is ycDefault in eYieldCompound, so both yield settings start at their
    /// default member.
    /// </summary>
    public enum eYieldModel
    {
        ymDefault = 0,
        
        ymStandardBill = 1,
        
        ymSimpleBond = 2,
        
        ymStandardBond = 3,
        
        ymMoosmuller = 4,
        
        ymBraessFangmeyer = 5,
    }
}
