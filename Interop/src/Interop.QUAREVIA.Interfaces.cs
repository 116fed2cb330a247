/*
 * Declares COM interfaces that the runtime binds to by their GUIDs, so .NET code can enumerate
 * collections of bars, ticks and trades, look items up by id or name, turn dates into indices, and
 * switch the outputs or statistics that a request carries on or off. Every method has no body and
 * is marked InternalCall, so each call passes through a runtime callable wrapper to the COM
 * object. Strings cross as BSTR, booleans as VARIANT_BOOL, dates as OLE Automation DATE values and
 * untyped values as VARIANT. Collections hand out their items through a DispId -4 enumerator that
 * is adapted to IEnumerator, so foreach works on them, and item lookups return further wrapped COM
 * objects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace QUAREVIA
{
    /// <summary>
    /// Collection whose GetEnumerator yields its items and whose get_ItemById returns one item by
    /// string id. Because the interface is dual and ComImport, early-bound calls use vtable slots
    /// in the order the members are declared, so reordering or inserting members sends calls to the
    /// wrong COM method. The Guid must match the interface id that the COM object answers to, or
    /// casting the object to this type fails.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("D724D072-9EA8-4F5E-9D73-71C7FFF094B1")]
    public interface ICQGSubMinuteBarsCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM id for the new-enum member. The custom marshaler wraps the
        /// returned IEnumVARIANT as an IEnumerator, and the new modifier makes this declaration
        /// serve IEnumerable.GetEnumerator, so foreach walks the COM items.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// SpecialName with a get_ prefix marks this as the getter of an indexed COM property. C#
        /// cannot declare a parameterized property here, so callers call get_ItemById directly. The
        /// id travels as a BSTR, and the result comes back as an interface pointer wrapped for .NET
        /// use.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(2)]
        QUAREVIA.QUAREVIASubMinuteBars get_ItemById([In] [MarshalAs(UnmanagedType.BStr)] string id_);
    }
    /// <summary>
    /// Single order-flow bar with no enumerator; its one member is an indexed read.
    /// </summary>
    [ComImport]
    [Guid("BBD4681F-D945-43C4-9E01-9709C8F11481")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGTFlowBar
    {
        /// <summary>
        /// Getter of an indexed property that takes a 32-bit index and returns a 32-bit volume,
        /// both marshaled as I4. A failure HRESULT from the COM object, for example one caused by
        /// an index it rejects, is raised by the runtime as an exception.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(16)]
        int get_DomAskVolume([In] int index_);
    }
    /// <summary>
    /// Order-flow bar collection that also stores tag values that callers set and read by name.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("9163DF55-96EA-4810-8645-9B4ECD1F00D3")]
    public interface ICQGTFlowBars : System.Collections.IEnumerable
    {
        /// <summary>
        /// Same enumerator adaptation as the other collections, so foreach works here as well.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// get_Tag and set_Tag share DispId 6, which makes them the read and write halves of one
        /// named property. The value crosses as a VARIANT, so any Automation-compatible value, such
        /// as a string or a number, can be stored.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(6)]
        object get_Tag([In] [MarshalAs(UnmanagedType.BStr)] string tag_name);

        /// <summary>
        /// Writes pVal under tag_name. The name is sent as a BSTR and the value is packed into a
        /// VARIANT before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(6)]
        void set_Tag([In] [MarshalAs(UnmanagedType.BStr)] string tag_name, [In] [MarshalAs(UnmanagedType.Struct)] object pVal);
    }
    /// <summary>
    /// Collection of order-flow bar collections, reached either by enumeration or by string id.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("5170E441-609F-4137-8411-7265E34B0D81")]
    public interface ICQGTFlowBarsCollection : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Returns the order-flow bar collection stored under id_, wrapped as a managed interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1)]
        QUAREVIA.QUAREVIATFlowBars get_ItemById([In] [MarshalAs(UnmanagedType.BStr)] string id_);
    }
    /// <summary>
    /// Tick collection that supports enumeration and tags and also maps dates to positions in the
    /// collection.
    /// </summary>
    [ComImport]
    [Guid("122AB939-92E9-4C18-B765-B9A6F87E505D")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGTicks : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Tag getter for ticks. Its DispId is 7, not the 6 used on the bar interfaces, because
        /// dispatch ids belong to each interface and cannot be copied between them.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(7)]
        object get_Tag([In] [MarshalAs(UnmanagedType.BStr)] string tag_name);

        /// <summary>
        /// Must keep the same DispId as get_Tag so that both bind to one property.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(7)]
        void set_Tag([In] [MarshalAs(UnmanagedType.BStr)] string tag_name, [In] [MarshalAs(UnmanagedType.Struct)] object pVal);

        /// <summary>
        /// The DateTime is marshaled as an OLE Automation DATE, a double that counts days with the
        /// time of day as a fraction, so very fine sub-second detail can be rounded. The position
        /// comes back as a 32-bit integer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        int IndexForDate([In] DateTime date_);

        /// <summary>
        /// Turns a date range into two indices in one round trip. Both results return through out
        /// parameters marshaled as I4, so they can be read only after the call completes without
        /// throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void IndicesForDates([In] DateTime date_1, [In] DateTime date_2, [MarshalAs(UnmanagedType.I4)] out int start_index, [MarshalAs(UnmanagedType.I4)] out int end_index);
    }
    /// <summary>
    /// Top-level tick container keyed by string id.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("7EEF0951-36AB-48A4-B592-5240DD86DC3E")]
    public interface ICQGTicksCollection : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Returns the tick collection for id_. A failed lookup arrives as an exception raised from
        /// the COM HRESULT, not as a return code.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1)]
        QUAREVIA.QUAREVIATicks get_ItemById([In] [MarshalAs(UnmanagedType.BStr)] string id_);
    }
    /// <summary>
    /// Time-based bar collection with tags and a single-date lookup. Unlike the tick collection, it
    /// declares no range lookup.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("E422A619-639B-4A2E-BF3B-E6D773E3310F")]
    public interface ICQGTimedBars : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Tag getter under DispId 6, paired with the setter below.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(6)]
        object get_Tag([In] [MarshalAs(UnmanagedType.BStr)] string tag_name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(6)]
        void set_Tag([In] [MarshalAs(UnmanagedType.BStr)] string tag_name, [In] [MarshalAs(UnmanagedType.Struct)] object pVal);

        /// <summary>
        /// Same date-to-index mapping as on ticks, but under DispId 9 for this interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        int IndexForDate([In] DateTime date_);
    }
    /// <summary>
    /// Container of timed-bar collections, looked up by string id.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("A4DC26D5-5F01-4642-AB4B-C1CA7B5BEF9D")]
    public interface ICQGTimedBarsCollection : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1)]
        QUAREVIA.QUAREVIATimedBars get_ItemById([In] [MarshalAs(UnmanagedType.BStr)] string id_);
    }
    /// <summary>
    /// Request object that controls which outputs a timed-bar request returns. All three methods
    /// act on the same include state for each output.
    /// </summary>
    [ComImport]
    [Guid("49E2B82C-DA28-4A43-9F7A-FAEE5008F8D3")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGTimedBarsRequest
    {
        /// <summary>
        /// Sets whether one output is included. The bool crosses as VARIANT_BOOL, where true is -1
        /// and false is 0, so the same call both adds and removes an output.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void IncludeOutput([In] eTimedBarsRequestOutputs timed_bar_output, [In] [MarshalAs(UnmanagedType.VariantBool)] bool include_output);

        /// <summary>
        /// Takes no arguments and returns nothing, so the resulting state can be checked only by
        /// calling IsOutputIncluded for each output.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void ExcludeAllOutputs();

        /// <summary>
        /// Reads the include flag for one output, converted from VARIANT_BOOL back to a .NET bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        bool IsOutputIncluded([In] eTimedBarsRequestOutputs timed_bar_output);
    }
    /// <summary>
    /// Trade entry collection that supports only enumeration.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("56870E6E-0747-4347-B8BC-0EDEFC8352F7")]
    public interface ICQGTradeEntries : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// Exit definitions, looked up by name rather than by id.
    /// </summary>
    [ComImport]
    [Guid("202A1020-7DC8-42F4-8BC5-BAA498229A8E")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGTradeExitDefinitions : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// The name is sent as a BSTR, and the matching definition comes back as a wrapped
        /// interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1)]
        QUAREVIA.QUAREVIATradeExitDefinition get_ItemByName([In] [MarshalAs(UnmanagedType.BStr)] string exit_name);
    }
    /// <summary>
    /// Trade exits, reached by enumeration or by exit name.
    /// </summary>
    [ComImport]
    [Guid("92253973-DF60-4284-A9E2-623461C08126")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGTradeExits : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// DispId 2 here, against 1 on the definitions collection, because each dispatch id is
        /// local to its own interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(2)]
        QUAREVIA.QUAREVIATradeExit get_ItemByName([In] [MarshalAs(UnmanagedType.BStr)] string exit_name);
    }
    /// <summary>
    /// Trade collection that supports only enumeration.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("B8EF96E6-D604-4A9F-8C91-1550C1F3F4B9")]
    public interface ICQGTrades : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// Base-bar parameters of a trading system, exposed only as an enumerable sequence.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("98F80DB3-1CB8-4263-BE9E-72D079CD7FE5")]
    public interface ICQGTradingSystemBaseBarParameters : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// Trading system definitions, reached by enumeration, by full name or by abbreviation.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("8A469A57-1BE9-47C6-B9D7-475405121D16")]
    public interface ICQGTradingSystemDefinitions : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Lookup by full name under DispId 1.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1)]
        QUAREVIA.QUAREVIATradingSystemDefinition get_ItemByName([In] [MarshalAs(UnmanagedType.BStr)] string trading_system_name);

        /// <summary>
        /// Lookup by abbreviation under DispId 2. It returns the same definition type as the name
        /// lookup.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(2)]
        QUAREVIA.QUAREVIATradingSystemDefinition get_ItemByAbbreviation([In] [MarshalAs(UnmanagedType.BStr)] string trading_system_abbreviation);
    }
    /// <summary>
    /// Selects which statistics a trading system request asks for.
    /// </summary>
    [ComImport]
    [Guid("E8060968-2966-4108-993C-62250F350A39")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGTradingSystemRequest
    {
        /// <summary>
        /// Adds one statistic. Unlike IncludeOutput on the timed-bar request it takes no flag, so
        /// this interface declares no way to drop a single statistic, only ExcludeAllStatistics.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void IncludeStatistic([In] eTradingSystemStatistic trading_system_statistic);

        /// <summary>
        /// Removes every statistic from the request in one call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void ExcludeAllStatistics();

        /// <summary>
        /// Reports whether a statistic is currently selected, converted from VARIANT_BOOL to bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        bool IsStatisticIncluded([In] eTradingSystemStatistic trading_system_statistic);
    }
    /// <summary>
    /// Change information that answers, one statistic at a time, whether a value changed.
    /// </summary>
    [ComImport]
    [Guid("89CEE83E-0C19-4027-8226-49A666AC643E")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGTradingSystemStatisticsChangeInfo
    {
        /// <summary>
        /// Pass the statistic of interest. The answer is converted from VARIANT_BOOL to bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        bool IsStatisticChanged([In] eTradingSystemStatistic trading_system_statistic);
    }
    /// <summary>
    /// Statistics collection with the same single-date and date-range lookups as the tick
    /// collection, but under DispIds 2 and 3.
    /// </summary>
    [ComImport]
    [Guid("F2F3D2E8-699C-477C-AFF0-62D88627844F")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGTradingSystemStatisticsCollection : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Maps one date, marshaled as a DATE double, to a 32-bit index.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        int IndexForDate([In] DateTime date_);

        /// <summary>
        /// Writes the start and end indices for the range into the two out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void IndicesForDates([In] DateTime date_1, [In] DateTime date_2, [MarshalAs(UnmanagedType.I4)] out int start_index, [MarshalAs(UnmanagedType.I4)] out int end_index);
    }
    /// <summary>
    /// Trade definitions of a trading system, reached by enumeration or by trade name.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("43287342-FFB5-44DF-B4C6-462B4E8EEC01")]
    public interface ICQGTradingSystemTradeDefinitions : System.Collections.IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Returns the trade definition named trade_name. The name is sent as a BSTR, and a failure
        /// HRESULT surfaces as an exception.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1)]
        QUAREVIA.QUAREVIATradingSystemTradeDefinition get_ItemByName([In] [MarshalAs(UnmanagedType.BStr)] string trade_name);
    }
}
