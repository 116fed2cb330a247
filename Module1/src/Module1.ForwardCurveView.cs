/*
 * Connects forward-curve and instrument-monitor views to their native layouts by reading and
 * writing fields at fixed byte offsets. The curve view keeps a flag byte at offset 968: bit 1
 * marks the overlay data as shown and bit 2 the stacked pair. fku and fkv each toggle one bit and
 * clear the other, and fkt turns both off before it switches the curve type. The other helpers
 * focus the hosted Windows Forms control, test printer readiness, pass on contracts and button
 * states, and keep up native vectors, trees and GCHandle slots. A slot is allocated by fmt or fof,
 * filled by foh, read by foi or fmq, and freed by fms, fmu or fog.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
    /// <summary>
    /// Casts the standard continuation to the shared continuation spec type and hands it to ibn,
    /// the same path fjt takes for active continuations.
    /// </summary>
    internal static void fjs(
        [In] ForwardCurve.CurvePointStandardContinuation* continuation)
    {
        ibn((ForwardCurve.CurvePointContinuationSpec*)continuation);
    }

    internal static void fjt(
        [In] ForwardCurve.CurvePointActiveContinuation* continuation)
    {
        ibn((ForwardCurve.CurvePointContinuationSpec*)continuation);
    }

    /// <summary>
    /// Reads the 32-bit value four bytes into the pointer object and calls euz with it only when it
    /// is non-zero, so an empty pointer releases nothing.
    /// </summary>
    internal static void fjv(
        boost.uk* pointer)
    {
        uint counter = *(uint*)((nint)pointer + 4);
        if (counter != 0u)
        {
            euz(counter);
        }
    }

    /// <summary>
    /// Runs the same check as fjv, but the value sits eight bytes in: past the pair's first field
    /// and the pointer's first word.
    /// </summary>
    internal static void fjw(std.ul* pair)
    {
        uint counter = *(uint*)((nint)pair + 4 + 4);
        if (counter != 0u)
        {
            euz(counter);
        }
    }

    /// <summary>
    /// Orders two entries by their leading 32-bit integer only, so an entry holding 3 sorts before
    /// one holding 7. Equal keys give false in both directions, here and in fkk's reverse order.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fkj(
        [In] std.um* i_first,
        [In] std.um* i_second)
    {
        return *(int*)i_first < *(int*)i_second;
    }

    /// <summary>
    /// Gives descending order on the same leading integer that fkj compares ascending.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fkk(
        [In] std.um* i_first,
        [In] std.um* i_second)
    {
        return *(int*)i_first > *(int*)i_second;
    }

    /// <summary>
    /// Switches the view to the spread type through fkw, then zeroes the int at offset 952 and the
    /// short right after it, six bytes in all.
    /// </summary>
    internal static void fks(
        CForwardCurveView* view)
    {
        fkw(view, ForwardCurve.CurveType.Spread);
        *(int*)((nint)view + 952) = 0;
        *(short*)((nint)view + 952 + 4) = 0;
    }

    /// <summary>
    /// Before the switch to butterfly, hides whatever is shown. fku runs when bit 1 is set and fkv
    /// when bit 2 is set. The second test rereads the byte, because fku has already cleared bit 1
    /// by then.
    /// </summary>
    internal static void fkt(
        CForwardCurveView* view)
    {
        if ((*(byte*)((nint)view + 968) & 1) != 0)
        {
            fku(view);
        }
        if ((*(byte*)((nint)view + 968) & 2) != 0)
        {
            fkv(view);
        }
        fkw(view, ForwardCurve.CurveType.Butterfly);
        *(int*)((nint)view + 952) = 0;
        *(short*)((nint)view + 952 + 4) = 0;
    }

    /// <summary>
    /// Toggles the overlay data. When bit 1 is set, fin is called for the overlay type and the
    /// final XOR clears the bit. Otherwise the stacked pair is taken down first, then fim adds the
    /// overlay and the XOR sets bit 1. Afterwards overlay and stacked are never flagged together.
    /// </summary>
    internal static void fku(
        CForwardCurveView* view)
    {
        // Only the low byte is read; the AND and XOR below touch only bits 1 and 2 of the full
        // word, so the upper bytes keep their values.
        uint flags = *(byte*)((nint)view + 968);
        if ((flags & 1) != 0u)
        {
            fin(view, ForwardCurve.CurveDataType.OverlayCurveDataType);
        }
        else
        {
            // Overlay and stacked exclude each other: showing the overlay first calls fin on both
            // stacked types and clears bit 2 with the mask.
            if ((flags & 2) != 0u)
            {
                fin(view, ForwardCurve.CurveDataType.StackedCurveDataType1);
                fin(view, ForwardCurve.CurveDataType.StackedCurveDataType2);
                (*(uint*)((nint)view + 968)) &= 0xFFFFFFFD;
            }
            fim(view, ForwardCurve.CurveDataType.OverlayCurveDataType);
        }
        (*(uint*)((nint)view + 968)) ^= 1u;
    }

    /// <summary>
    /// Mirrors fku for the stacked pair. Example: with flags 1, fin runs for the overlay and bit 1
    /// is cleared (flags 0). Then fim runs for both stacked types and the XOR leaves flags 2. With
    /// flags 2 the same call runs fin on both and returns the flags to 0.
    /// </summary>
    internal static void fkv(
        CForwardCurveView* view)
    {
        uint flags = *(byte*)((nint)view + 968);
        if ((flags & 2) != 0u)
        {
            fin(view, ForwardCurve.CurveDataType.StackedCurveDataType1);
            fin(view, ForwardCurve.CurveDataType.StackedCurveDataType2);
        }
        else
        {
            if ((flags & 1) != 0u)
            {
                fin(view, ForwardCurve.CurveDataType.OverlayCurveDataType);
                (*(uint*)((nint)view + 968)) &= 0xFFFFFFFE;
            }
            fim(view, ForwardCurve.CurveDataType.StackedCurveDataType1);
            fim(view, ForwardCurve.CurveDataType.StackedCurveDataType2);
        }
        (*(uint*)((nint)view + 968)) ^= 2u;
    }

    /// <summary>
    /// Lets the base view handle the size change through idw with the same type and extents, and
    /// only then calls fkh on the curve view.
    /// </summary>
    internal static void flb(
        CForwardCurveView* view,
        uint nType,
        int cx,
        int cy)
    {
        idw((Microsoft.VisualC.MFC.CWinFormsView*)view, nType, cx, cy);
        fkh(view);
    }

    /// <summary>
    /// Calls flg with true; fle is the same call with false.
    /// </summary>
    internal static void fld(
        CForwardCurveView* view)
    {
        flg(view, true);
    }

    internal static void fle(
        CForwardCurveView* view)
    {
        flg(view, false);
    }

    /// <summary>
    /// Returns false at once when idv gives zero for the shared control or the control has no
    /// printer setup at offset 1092. Otherwise it calls idu with 1 and idt on the setup and tests
    /// ids. Only a null ids result leads to the second round of calls and a second ids test, which
    /// decides the result. idq runs last on every path that gets past the two early returns.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool flf(
        CForwardCurveView* view)
    {
        if (idv(TheQUAREVIAUserCtrl) == 0)
        {
            return false;
        }
        PrinterSetup* printerSetup = *(PrinterSetup**)((nint)TheQUAREVIAUserCtrl + 1092);
        if (printerSetup == null)
        {
            return false;
        }
        // Starts as true, so a first non-null ids result is returned without the retry.
        bool flag = true;
        idu(printerSetup, 1);
        idt(printerSetup);
        // Retry path: runs idr, idq and idv on the control, then repeats the idu and idt calls on
        // the same setup before ids is tested again.
        if (ids(TheQUAREVIAUserCtrl) == null)
        {
            idr(TheQUAREVIAUserCtrl);
            idq(TheQUAREVIAUserCtrl);
            idv(TheQUAREVIAUserCtrl);
            idu(printerSetup, 1);
            idt(printerSetup);
            flag = (nint)ids(TheQUAREVIAUserCtrl) != 0;
        }
        idq(TheQUAREVIAUserCtrl);
        return flag;
    }

    /// <summary>
    /// Returns 1 when every character that ict reads, up to the length from hzd, is below 0x80, and
    /// returns 0 at the first one at or above it. For example, "abc" gives 1 and a string holding
    /// 0xE9 gives 0. A zero length skips the loop and gives 1.
    /// </summary>
    internal static int flm(
        [In] ATL.cz* i_string)
    {
        int i = 0;
        while (i < hzd((ATL.ed*)i_string))
        {
            // The character is compared as unsigned, so any value with its high bits set counts as
            // 0x80 or above.
            if ((uint)ict((ATL.ed*)i_string, i) >= 0x80u)
            {
                return 0;
            }
            i++;
        }
        return 1;
    }

    /// <summary>
    /// Same release check as fjv: euz runs only for a non-zero value four bytes into the pointer
    /// object.
    /// </summary>
    internal static void flo(
        boost.un* pointer)
    {
        uint counter = *(uint*)((nint)pointer + 4);
        if (counter != 0u)
        {
            euz(counter);
        }
    }

    /// <summary>
    /// Reads the control site pointer at offset 236 and returns quietly when there is no site or
    /// fgo returns no control. Otherwise native focus moves to the control's window. i_oldWnd is
    /// never read, which is why fmh can pass null.
    /// </summary>
    internal static void flq(
        CForwardCurveView* view,
        CWnd* i_oldWnd)
    {
        Microsoft.VisualC.MFC.CWinFormsControlSite* site = *(Microsoft.VisualC.MFC.CWinFormsControlSite**)((nint)view + 236);
        System.Windows.Forms.Control ctrl = null;
        if (site != null)
        {
            ctrl = fgo(site);
        }
        if (ctrl != null)
        {
            // Reading Handle makes Windows Forms create the control's window if it does not exist
            // yet, so SetFocus always gets a real handle.
            System.IntPtr handle = ctrl.Handle;
            SetFocus((HWND__*)handle.ToPointer());
        }
    }

    /// <summary>
    /// Tests preference 18015 through igx on the preferences embedded at offset 320. A non-zero
    /// result calls idd with 10000 on the message sender at offset 248, and zero calls iji on the
    /// same sender.
    /// </summary>
    internal static void flr(
        CForwardCurveView* view)
    {
        if (igx((tp.TradingPreferences*)((nint)view + 320), 18015) != 0)
        {
            idd((MessageSender*)((nint)view + 248), 10000);
        }
        else
        {
            iji((MessageSender*)((nint)view + 248));
        }
    }

    /// <summary>
    /// Returns the address of the InstanceID embedded at offset 800, not a copy, so writes through
    /// the result change the view.
    /// </summary>
    internal static InstanceID* flu(
        CForwardCurveView* view)
    {
        return (InstanceID*)((nint)view + 800);
    }

    /// <summary>
    /// Calls fjg once per contract id, in array order. The loop is bounded by the array's own
    /// Length rather than i_contractsCount. An empty array makes no calls, and a null array throws
    /// on Length.
    /// </summary>
    internal static void flx(
        CForwardCurveView* view,
        QUAREVIA.Market.UI.Widget.CurveBase.Com.Contract[] i_contracts,
        int i_contractsCount)
    {
        int i = 0;
        if (i < i_contracts.Length)
        {
            do
            {
                QUAREVIA.Market.UI.Widget.CurveBase.Com.Contract contract = i_contracts[i];
                fjg(view, contract.ContractId);
            }
            while (++i < i_contracts.Length);
        }
    }

    /// <summary>
    /// Converts the widget's button state with fhf before fjz applies it to the view.
    /// </summary>
    internal static void fly(
        CForwardCurveView* view,
        QUAREVIA.Market.UI.Widget.CurveBase.Com.ButtonsState i_previousState)
    {
        ForwardCurve.ButtonsState state = fhf(i_previousState);
        fjz(view, state);
    }

    /// <summary>
    /// Runs the base activation through icz first, then moves focus to the hosted control through
    /// flq only when bActivate is non-zero. Deactivation does nothing more.
    /// </summary>
    internal static void fmh(
        CForwardCurveView* view,
        int bActivate,
        CView* pActivateView,
        CView* pDeactiveView)
    {
        icz((Microsoft.VisualC.MFC.CWinFormsView*)view, bActivate, pActivateView, pDeactiveView);
        if (bActivate != 0)
        {
            flq(view, null);
        }
    }

    /// <summary>
    /// Uses the same site lookup as flq and returns null when there is no site or control. The cast
    /// throws InvalidCastException if the hosted control is not a CurveControlAx.
    /// </summary>
    internal static QUAREVIA.Market.UI.Widget.CurveBase.Com.CurveControlAx fmi(
        CForwardCurveView* view)
    {
        Microsoft.VisualC.MFC.CWinFormsControlSite* site = *(Microsoft.VisualC.MFC.CWinFormsControlSite**)((nint)view + 236);
        System.Windows.Forms.Control ctrl = null;
        if (site != null)
        {
            ctrl = fgo(site);
        }
        return (QUAREVIA.Market.UI.Widget.CurveBase.Com.CurveControlAx)(object)ctrl;
    }

    /// <summary>
    /// Releases the int vector's storage through fob.
    /// </summary>
    internal static void fml(
        std.ee* vector)
    {
        fob(vector);
    }

    /// <summary>
    /// Appends a copy of *_Val to an int vector whose first, last and capacity-end pointers sit at
    /// offsets 0, 4 and 8. When _Val points into the vector's own elements, only its index is kept
    /// across foa, and the value is reread from offset 0's buffer afterwards. Example: first at
    /// 0x1000 and _Val at 0x1008 give index 2, read back at the new first + 8.
    /// </summary>
    internal static void fmm(
        std.ee* vector,
        [In] int* _Val)
    {
        uint last = *(uint*)((nint)vector + 4);
        if ((nuint)_Val < last && *(uint*)vector <= (nuint)_Val)
        {
            nint index = ((nint)_Val - *(int*)vector) >> 2;
            // last equal to the end pointer at offset 8 means the buffer is full, so foa is asked
            // for room for one more element before the write.
            if (last == *(uint*)((nint)vector + 8))
            {
                foa(vector, 1u);
            }
            int* source = (int*)(index * 4 + *(int*)vector);
            int* target = *(int**)((nint)vector + 4);
            bool constructed = false;
            try
            {
                if (target != null)
                {
                    *target = *source;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)target, (void*)target);
                }
            }
            *(uint*)((nint)vector + 4) += 4;
        }
        else
        {
            // An outside value needs no index, because it does not live in the vector's buffer.
            if (last == *(uint*)((nint)vector + 8))
            {
                foa(vector, 1u);
            }
            int* target = *(int**)((nint)vector + 4);
            if (target != null)
            {
                *target = *_Val;
            }
            *(uint*)((nint)vector + 4) += 4;
        }
    }

    /// <summary>
    /// Turns the 32-bit slot value back into a GCHandle and returns its target as a
    /// CWinFormsEventsHelper; fmr does exactly the same. Any other target type throws
    /// InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static Microsoft.VisualC.MFC.CWinFormsEventsHelper fmq(
        [In] es* handleSlot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)handleSlot);
        return (Microsoft.VisualC.MFC.CWinFormsEventsHelper)handle.Target;
    }

    [SecuritySafeCritical]
    internal static Microsoft.VisualC.MFC.CWinFormsEventsHelper fmr(
        [In] es* handleSlot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)handleSlot);
        return (Microsoft.VisualC.MFC.CWinFormsEventsHelper)handle.Target;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot, so later reads see an empty slot instead of a freed
    /// handle value. fmu and fog do the same for their slot types.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void fms(
        et* handleSlot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)handleSlot);
        handle.Free();
        *(int*)handleSlot = 0;
    }

    /// <summary>
    /// Allocates a GCHandle with a null target and stores its value in the slot. A target is
    /// attached later, the way foh does for fd slots, so the slot can be set up before any object
    /// exists.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static dv* fmt(
        dv* handleSlot)
    {
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(int*)handleSlot = (int)handle.ToPointer();
        return handleSlot;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void fmu(
        dv* handleSlot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)handleSlot);
        handle.Free();
        *(int*)handleSlot = 0;
    }

    internal static void fmv(
        std.uo* vector)
    {
        foe(vector);
    }

    /// <summary>
    /// Writes the vector's first pointer into iterator b and returns b; fmx does the same with the
    /// last pointer at offset 4, giving the end iterator.
    /// </summary>
    internal static std.up* fmw(std.uo* vector, [In] std.up* b)
    {
        *(int*)b = *(int*)vector;
        return b;
    }

    internal static std.up* fmx(std.uo* vector, [In] std.up* b)
    {
        *(int*)b = *(int*)((nint)vector + 4);
        return b;
    }

    /// <summary>
    /// Appends a copy of *_Val to a vector of 56-byte VertLineChangeInfo elements, copying through
    /// eqa. As in fmm, a value that lies inside the vector is kept as an index across fod. Example:
    /// _Val at first + 112 gives index 2 and is reread at new first + 112. last then moves forward
    /// by 56.
    /// </summary>
    internal static void fmy(
        std.uo* vector,
        [In] VertLineChangeInfo* _Val)
    {
        uint last = *(uint*)((nint)vector + 4);
        if ((nuint)_Val < last && *(uint*)vector <= (nuint)_Val)
        {
            nint index = ((nint)_Val - *(int*)vector) / 56;
            if (last == *(uint*)((nint)vector + 8))
            {
                fod(vector, 1u);
            }
            VertLineChangeInfo* source = (VertLineChangeInfo*)(index * 56 + *(int*)vector);
            VertLineChangeInfo* target = *(VertLineChangeInfo**)((nint)vector + 4);
            bool constructed = false;
            try
            {
                if (target != null)
                {
                    eqa(target, source);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)target, (void*)target);
                }
            }
            *(uint*)((nint)vector + 4) += 56;
        }
        else
        {
            if (last == *(uint*)((nint)vector + 8))
            {
                fod(vector, 1u);
            }
            VertLineChangeInfo* target = *(VertLineChangeInfo**)((nint)vector + 4);
            bool constructed = false;
            try
            {
                if (target != null)
                {
                    eqa(target, _Val);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)target, (void*)target);
                }
            }
            *(uint*)((nint)vector + 4) += 56;
        }
    }

    /// <summary>
    /// Creates the delegate proxy on first use. The GCHandle slot sits four bytes into the map, and
    /// when its target is null a new proxy for pNativeTarget is stored with foh. Later calls return
    /// that same proxy and ignore their own pNativeTarget.
    /// </summary>
    internal static CForwardCurveView.delegate_proxy_type fna(msclr.delegate_map.@internal.eu* map, CForwardCurveView* pNativeTarget)
    {
        fd* handleSlot = (fd*)((nint)map + 4);
        if (foi(handleSlot) == null)
        {
            foh(handleSlot, new CForwardCurveView.delegate_proxy_type(pNativeTarget));
        }
        return foi(handleSlot);
    }

    /// <summary>
    /// Copies the map's first word, its head node pointer, into iterator b.
    /// </summary>
    internal static std.ut* fnf(std.us* map, [In] std.ut* b)
    {
        *(int*)b = *(int*)map;
        return b;
    }

    /// <summary>
    /// Two iterators are equal when their first words hold the same pointer; fno and fot compare
    /// the same way.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fnl(
        std.tq* iterator,
        [In] std.tq* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    internal static void fnm(
        std.uy* vector)
    {
        fow(vector);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fno(
        std.tz* iterator,
        [In] std.tz* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    internal static void fnr(
        std.vb* vector)
    {
        foz(vector);
    }

    /// <summary>
    /// Deletes only the block pointed to by the tree's first word, which fpc set from fqb; no other
    /// node is visited. fnv and fnw work the same way.
    /// </summary>
    internal static void fnu(
        std.vd* tree) =>
        delete(*(void**)tree);

    internal static void fnv(
        std.ve* tree) =>
        delete(*(void**)tree);

    internal static void fnw(
        std.vf* tree) =>
        delete(*(void**)tree);

    /// <summary>
    /// Calls hza, then sets last to first, which empties the vector while its buffer and capacity
    /// pointer stay as they were.
    /// </summary>
    internal static void fnx(
        std.ee* vector)
    {
        hza((std._Container_base0*)vector);
        *(int*)((nint)(void*)vector + 4) = (int)(*(uint*)vector);
    }

    /// <summary>
    /// Releases the buffer only when first is non-zero, then zeroes all three pointers, so a second
    /// call finds nothing to do. fow and foz follow the same steps.
    /// </summary>
    internal static void fob(
        std.ee* vector)
    {
        if (*(int*)vector != 0)
        {
            hza((std._Container_base0*)vector);
            delete(*(void**)vector);
            (*(int*)vector) = 0;
            *(int*)((nint)(void*)vector + 4) = 0;
            *(int*)((nint)(void*)vector + 8) = 0;
        }
    }

    /// <summary>
    /// Same release as fob for the 56-byte elements: no buffer means no work, and all three
    /// pointers end up zero.
    /// </summary>
    internal static void foe(
        std.uo* vector)
    {
        if (*(int*)vector != 0)
        {
            hza((std._Container_base0*)vector);
            VertLineChangeInfo* end = *(VertLineChangeInfo**)((nint)(void*)vector + 4);
            VertLineChangeInfo* current = *(VertLineChangeInfo**)vector;
            if (current != end)
            {
                do
                {
                    current = (VertLineChangeInfo*)((nint)current + 56);
                }
                while (current != end);
            }
            delete(*(void**)vector);
            (*(int*)vector) = 0;
            *(int*)((nint)(void*)vector + 4) = 0;
            *(int*)((nint)(void*)vector + 8) = 0;
        }
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static fd* fof(
        fd* handleSlot)
    {
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(int*)handleSlot = (int)handle.ToPointer();
        return handleSlot;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void fog(
        fd* handleSlot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)handleSlot);
        handle.Free();
        *(int*)handleSlot = 0;
    }

    /// <summary>
    /// Sets the target of the handle already in the slot; the slot must first have been filled by
    /// fof, as in fna's lazy path.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static fd* foh(fd* handleSlot, CForwardCurveView.delegate_proxy_type t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)handleSlot);
        handle.Target = t;
        return handleSlot;
    }

    /// <summary>
    /// Returns the proxy held by the slot's handle, or null while no target has been set; foj is
    /// identical.
    /// </summary>
    [SecuritySafeCritical]
    internal static CForwardCurveView.delegate_proxy_type foi(
        [In] fd* handleSlot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)handleSlot);
        return (CForwardCurveView.delegate_proxy_type)handle.Target;
    }

    [SecuritySafeCritical]
    internal static CForwardCurveView.delegate_proxy_type foj(
        [In] fd* handleSlot)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)handleSlot);
        return (CForwardCurveView.delegate_proxy_type)handle.Target;
    }

    /// <summary>
    /// Moves the pointer at offset 4 back by _Count ints. For example, _Count 3 subtracts 12 bytes.
    /// </summary>
    internal static void fon(std.rz* iterator, uint _Count)
    {
        *(int*)((nint)iterator + 4) = *(int*)((nint)iterator + 4) + (int)_Count * -4;
    }

    /// <summary>
    /// Frees a subtree. A node whose byte at offset 13 is non-zero ends the walk, so a nil root
    /// does nothing. For each real node, the link at offset 8 is freed by recursion and the link at
    /// offset 0 is followed by the loop. Before each delete, the 32-bit value 24 bytes into the
    /// node goes to euz when it is non-zero.
    /// </summary>
    internal static void fop(std.uu* tree, [In] std.vv* _Rootnode)
    {
        std.vv* node = _Rootnode;
        if (*((byte*)(void*)_Rootnode + 13) == 0)
        {
            do
            {
                fop(tree, *(std.vv**)((nint)(void*)node + 8));
                node = *(std.vv**)node;
                std.uz* value = (std.uz*)((nint)(void*)_Rootnode + 16);
                boost.uk* pointer = (boost.uk*)((nint)(void*)value + 4);
                uint counter = *(uint*)((nint)(void*)pointer + 4);
                if (counter != 0)
                {
                    euz(counter);
                }
                delete(_Rootnode);
                _Rootnode = node;
            }
            while (*((byte*)(void*)node + 13) == 0);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fot(std.tx* iterator, [In] std.tx* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    internal static void fow(
        std.uy* vector)
    {
        if (*(int*)vector != 0)
        {
            hza((std._Container_base0*)vector);
            delete(*(void**)vector);
            (*(int*)vector) = 0;
            *(int*)((nint)(void*)vector + 4) = 0;
            *(int*)((nint)(void*)vector + 8) = 0;
        }
    }

    internal static void foz(
        std.vb* vector)
    {
        if (*(int*)vector != 0)
        {
            hza((std._Container_base0*)vector);
            delete(*(void**)vector);
            (*(int*)vector) = 0;
            *(int*)((nint)(void*)vector + 4) = 0;
            *(int*)((nint)(void*)vector + 8) = 0;
        }
    }

    /// <summary>
    /// Zeroes the head pointer and the count, then stores the head node from fqb. fpg and fpk
    /// follow the same steps with fqc and fqd.
    /// </summary>
    internal static std.vd* fpc(
        std.vd* tree,
        [In] std.oy* __unnamed000,
        [In] std.vl* _Al)
    {
        *(int*)tree = 0;
        *(int*)((nint)(void*)tree + 4) = 0;
        *(int*)tree = (int)fqb((std.vn*)tree);
        return tree;
    }

    /// <summary>
    /// Deletes the node block only; whatever its value holds is left untouched, unlike in fsb and
    /// fsd.
    /// </summary>
    internal static void fpd(
        std.vn* tree,
        [In] std.vm* _Pnode)
    {
        delete(_Pnode);
    }

    internal static std.ve* fpg(
        std.ve* tree,
        [In] std.vj* __unnamed000,
        [In] std.vq* _Al)
    {
        *(int*)tree = 0;
        *(int*)((nint)(void*)tree + 4) = 0;
        *(int*)tree = (int)fqc((std.vs*)tree);
        return tree;
    }

    internal static void fph(
        std.vs* tree,
        [In] std.vr* _Pnode)
    {
        delete(_Pnode);
    }

    internal static std.vf* fpk(
        std.vf* tree,
        [In] std.sk* __unnamed000,
        [In] std.vt* _Al)
    {
        *(int*)tree = 0;
        *(int*)((nint)(void*)tree + 4) = 0;
        *(int*)tree = (int)fqd((std.vw*)tree);
        return tree;
    }

    internal static void fpl(
        std.vw* tree,
        [In] std.vv* _Pnode)
    {
        delete(_Pnode);
    }

    /// <summary>
    /// Builds an iterator that holds just the node pointer; fpo, fpq, fpr and fpw work the same way
    /// for their types.
    /// </summary>
    internal static std.vz* fpm(std.vz* iterator, [In] std.vr* _Pnode, [In] std.vy* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    internal static std.wc* fpo(std.wc* iterator, [In] std.vv* _Pnode, [In] std.wb* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    internal static std.wf* fpq(std.wf* iterator, [In] std.um* _Parg, [In] std._Container_base0* _Pvector)
    {
        *(int*)iterator = (int)_Parg;
        return iterator;
    }

    internal static std.ts* fpr(std.ts* iterator, [In] int* _Parg, [In] std._Container_base0* _Pvector)
    {
        *(int*)iterator = (int)_Parg;
        return iterator;
    }

    internal static std.vx* fpw(std.vx* iterator, [In] std.vm* _Pnode, [In] std.vp* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    /// <summary>
    /// Same traversal as fop, but each node is deleted without anything else being released.
    /// </summary>
    internal static void fpx(std.uq* tree, [In] std.vm* _Rootnode)
    {
        std.vm* node = _Rootnode;
        if (*((byte*)(void*)_Rootnode + 13) == 0)
        {
            do
            {
                fpx(tree, *(std.vm**)((nint)(void*)node + 8));
                node = *(std.vm**)node;
                delete(_Rootnode);
                _Rootnode = node;
            }
            while (*((byte*)(void*)node + 13) == 0);
        }
    }

    /// <summary>
    /// Same traversal as fop; before each delete it hands the color entry, 20 bytes into the node,
    /// to hzg.
    /// </summary>
    internal static void fpy(std.us* tree, [In] std.vr* _Rootnode)
    {
        std.vr* node = _Rootnode;
        if (*((byte*)(void*)_Rootnode + 13) == 0)
        {
            do
            {
                fpy(tree, *(std.vr**)((nint)(void*)node + 8));
                node = *(std.vr**)node;
                std.ux* value = (std.ux*)((nint)(void*)_Rootnode + 16);
                CurveColorEntrySpec* colorEntry = (CurveColorEntrySpec*)((nint)(void*)value + 4);
                hzg((ATL.cz*)colorEntry);
                delete(_Rootnode);
                _Rootnode = node;
            }
            while (*((byte*)(void*)node + 13) == 0);
        }
    }

    /// <summary>
    /// Gets a node for _Val from frj, then passes it with its value, 16 bytes in, to frk with false
    /// so that b is filled in, and returns b.
    /// </summary>
    internal static std.wg* fqh(std.uq* tree, std.wg* b, [In] std.ug* _Val)
    {
        std.vm* node = frj((std.vg*)tree, _Val);
        frk(tree, b, false, (std.uv*)((nint)(void*)node + 16), node);
        return b;
    }

    /// <summary>
    /// A zero count returns null without allocating. Counts above the fixed bound, or a failed
    /// allocation, call hyz and return null. Otherwise _Count * 84 bytes are allocated, for example
    /// 252 for three nodes. fqw and fqx use 40 and 28 bytes per node.
    /// </summary>
    internal static std.vm* fqv(
        uint _Count,
        [In] std.vm* __unnamed001)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (51130563u < _Count || (block = @new(unchecked(_Count * 84u))) == null)
            {
                hyz();
                return null;
            }
        }
        return (std.vm*)block;
    }

    internal static std.vr* fqw(
        uint _Count,
        [In] std.vr* __unnamed001)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (107374182u < _Count || (block = @new(unchecked(_Count * 40u))) == null)
            {
                hyz();
                return null;
            }
        }
        return (std.vr*)block;
    }

    internal static std.vv* fqx(
        uint _Count,
        [In] std.vv* __unnamed001)
    {
        void* block = null;
        if (_Count != 0)
        {
            if (153391689u < _Count || (block = @new(unchecked(_Count * 28u))) == null)
            {
                hyz();
                return null;
            }
        }
        return (std.vv*)block;
    }

    internal static void fra(
        QUAREVIACommon.DotNet.Utils.CAxConstructor* constructor)
    {
        iaw((QUAREVIACommon.DotNet.CLog*)constructor);
    }

    internal static void fry(
        boost.uj* ppx,
        InfoSpec* p)
    {
    }

    /// <summary>
    /// Hands the color entry, 20 bytes into the node (value at 16 plus 4), to hzg, then deletes the
    /// node.
    /// </summary>
    internal static void fsb(std.us* tree, [In] std.vr* _Newnode)
    {
        CurveColorEntrySpec* colorEntry = (CurveColorEntrySpec*)((nint)(void*)_Newnode + 20);
        hzg((ATL.cz*)colorEntry);
        delete(_Newnode);
    }

    /// <summary>
    /// Calls euz with the value 24 bytes into the node when it is non-zero, then deletes the node.
    /// </summary>
    internal static void fsd(std.uu* tree, [In] std.vv* _Newnode)
    {
        uint counter = *(uint*)((nint)(void*)_Newnode + 16 + 4 + 4);
        if (counter != 0)
        {
            euz(counter);
        }
        delete(_Newnode);
    }

    /// <summary>
    /// Casts the function buffer and passes it to fsj.
    /// </summary>
    internal static void fsg(boost.detail.function.function_buffer* function_obj_ptr)
    {
        fsj((boost._bi.tn*)function_obj_ptr);
    }

    /// <summary>
    /// Returns the first element in [_First, _Last) whose 32-bit value equals *_Val, or _Last when
    /// none matches. *_Val is read once, before the scan. Example: searching {4, 9, 9} for 9
    /// returns the second element.
    /// </summary>
    internal static uint* fth(
        uint* _First,
        [In] uint* _Last,
        [In] int* _Val,
        std.at __unnamed003)
    {
        if (_First != _Last)
        {
            int value = *_Val;
            while (*(int*)_First != value)
            {
                _First = &_First[1];
                if (_First == _Last)
                {
                    break;
                }
            }
        }
        return _First;
    }

    /// <summary>
    /// Returns null for every type_info query; the other deleter helpers below also always return
    /// null.
    /// </summary>
    internal static void* ftk(
        boost.detail.wr* deleter,
        type_info* A_0)
    {
        return null;
    }

    internal static void* ftl(boost.detail.wr* deleter)
    {
        return null;
    }

    internal static void* ftn(
        boost.detail.ws* deleter,
        type_info* A_0)
    {
        return null;
    }

    internal static void* fto(
        boost.detail.ws* deleter)
    {
        return null;
    }

    internal static void* ftq(
        boost.detail.wt* deleter,
        type_info* A_0)
    {
        return null;
    }

    internal static void* ftr(boost.detail.wt* deleter)
    {
        return null;
    }

    internal static void* ftt(
        boost.detail.wu* deleter,
        type_info* A_0)
    {
        return null;
    }

    internal static void* ftu(boost.detail.wu* deleter)
    {
        return null;
    }

    internal static void* ftw(
        boost.detail.wv* deleter,
        type_info* A_0)
    {
        return null;
    }

    internal static void* ftx(boost.detail.wv* deleter)
    {
        return null;
    }

    /// <summary>
    /// Copies the ints from _First up to _Last to _Dest with memmove, so overlapping ranges copy
    /// correctly, and returns the pointer just past the last int written. For three ints that is 12
    /// bytes, and the result is _Dest + 3.
    /// </summary>
    internal static int* fut(
        int* _First,
        int* _Last,
        int* _Dest,
        std.gr* __unnamed003,
        [In] int* __unnamed004,
        std._Scalar_ptr_iterator_tag __unnamed005)
    {
        uint byteCount = ((uint)_Last - (uint)_First >> 2 << 2);
        return (int*)((nint)memmove((void*)_Dest, (void*)_First, byteCount) + (int)byteCount);
    }

    internal static void* fuy(
        boost.detail.ww* deleter,
        type_info* A_0)
    {
        return null;
    }

    internal static void* fuz(boost.detail.ww* deleter)
    {
        return null;
    }

    internal static void* fvb(
        boost.detail.wx* deleter,
        type_info* A_0)
    {
        return null;
    }

    internal static void* fvc(boost.detail.wx* deleter)
    {
        return null;
    }

    internal static void* fve(
        boost.detail.wy* deleter,
        type_info* A_0)
    {
        return null;
    }

    internal static void* fvf(boost.detail.wy* deleter)
    {
        return null;
    }

    /// <summary>
    /// Orders by the unsigned 32-bit field first, and uses the 16-bit field at offset 4 only when
    /// those fields are equal. Example: (5,2) &lt; (5,7) is true, and (6,0) &lt; (5,9) is false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fvz(
        InstanceID* instanceID,
        [In] InstanceID* i_instanceID)
    {
        bool isLess;
        uint left = *(uint*)instanceID;
        uint right = *(uint*)i_instanceID;
        if (left >= right)
        {
            bool isLessSecondary;
            if (left > right)
            {
                isLessSecondary = false;
            }
            else
            {
                int index = *(ushort*)((nint)(void*)instanceID + 4);
                isLessSecondary = index < *(ushort*)((nint)(void*)i_instanceID + 4);
            }
            isLess = isLessSecondary;
        }
        else
        {
            isLess = true;
        }
        return isLess;
    }

    internal static void fwg(TimeOfDay* timeOfDay)
    {
    }

    internal static void fwh(DateTime* dateTime)
    {
    }

    internal static CRuntimeClass* fws()
    {
        return ikw();
    }

    internal static AFX_MSGMAP* fwv(
        Monitor.CInstrumentMonitorDoc* document)
    {
        return fww();
    }

    /// <summary>
    /// Always returns 2, whatever the document holds.
    /// </summary>
    internal static ushort fxc(
        Monitor.CInstrumentMonitorDoc* document)
    {
        return 2;
    }

    /// <summary>
    /// Passes the archive to fyt, with the document treated as the base type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fxe(
        Monitor.CInstrumentMonitorDoc* document,
        Archive* io_rArchive)
    {
        return fyt((Monitor.ex*)document, io_rArchive);
    }

    internal static sbyte* fxi(DotNet.Window.ez* document)
    {
        return null;
    }

    internal static void fxr(
        MonitorTradeLink.CLinkedQUAREVIADoc* document)
    {
        ico((QUAREVIADoc*)document);
    }

    /// <summary>
    /// Passes the size change to ikr first. It stores i_cnType at offset 908 and calls fzi only
    /// when the type differs from the one stored, so repeated calls with the same type skip fzi.
    /// </summary>
    internal static void fyf(
        DotNet.Window.ez* document,
        uint i_cnType,
        int i_nCX,
        int i_nCY)
    {
        ikr((QUAREVIADoc*)document, i_cnType, i_nCX, i_nCY);
        if ((*(uint*)((nint)(void*)document + 908)) != i_cnType)
        {
            *(uint*)((nint)(void*)document + 908) = i_cnType;
            fzi(document);
        }
    }

    /// <summary>
    /// Assigns the custom view name into the string at offset 904 through hzb.
    /// </summary>
    internal static void fyk(
        DotNet.Window.ez* document,
        [In] ATL.cz* i_crsCustomViewName)
    {
        hzb((ATL.cz*)((nint)(void*)document + 904), i_crsCustomViewName);
    }

    /// <summary>
    /// Uses the cached manager bda when it is set and eyk otherwise, then returns gpc's domain for
    /// it.
    /// </summary>
    internal static QUAREVIACommon.DotNet.CDomain* fyo(
        [In] Monitor.ex* document)
    {
        Monitor.CMonitorManager* manager = bda != null ? bda : eyk();
        return gpc(manager);
    }

    /// <summary>
    /// Gives 1 only when fzl is true and the byte at offset 912 is non-zero. The byte is not read
    /// when fzl is false.
    /// </summary>
    internal static int fyp(
        [In] Monitor.ex* document)
    {
        return (fzl(document) && (*(byte*)((nint)(void*)document + 912)) != 0) ? 1 : 0;
    }

    internal static uint gar(Monitor.CInstrumentMonitorView* view)
    {
        return 36052u;
    }

    internal static uint gas(Monitor.CInstrumentMonitorView* view)
    {
        return 36054u;
    }

    internal static uint gat(Monitor.CInstrumentMonitorView* view)
    {
        return 36051u;
    }

    /// <summary>
    /// Allocates 352 bytes and builds the view in them with gbf; a null allocation gives null. If
    /// gbf throws, constructed is still false, so the finally passes the block and eul to
    /// ___CxxCallUnwindDelDtor before the exception moves on.
    /// </summary>
    internal static CObject* gbb()
    {
        Monitor.CInstrumentMonitorView* view = (Monitor.CInstrumentMonitorView*)@new(352u);
        bool constructed = false;
        Monitor.CInstrumentMonitorView* result;
        try
        {
            result = view != null ? gbf(view) : null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&eul), (void*)view);
            }
        }
        return (CObject*)result;
    }

    internal static CRuntimeClass* gbc()
    {
        return iod();
    }

    /// <summary>
    /// Passes the int at offset 4 of the subscriber to gel.
    /// </summary>
    internal static void gbi(CQFormulaChangeSubscriber* subscriber)
    {
        gel(*(int*)((nint)subscriber + 4));
    }

    /// <summary>
    /// True only when gdw succeeds and geh then accepts the int at offset 344; geh is not called
    /// when gdw fails.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gbl(Monitor.CInstrumentMonitorView* view)
    {
        return (gdw((Monitor.mx*)view) && geh((QUAREVIACommon.DotNet.Control.el*)view, *(int*)((nint)view + 344)));
    }

    internal static ushort gbq(Monitor.CInstrumentMonitorView* view)
    {
        return 1;
    }

    internal static int gbr(Monitor.mx* view)
    {
        return 11;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gbu(DotNet.Window.ew* window)
    {
        return true;
    }

    internal static int gbv(DotNet.Window.ew* window)
    {
        return -1;
    }
}
