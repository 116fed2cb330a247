/*
 * The ActiveX window hosts and the instrument and portfolio monitor documents and views: their
 * readiness checks, clean-up, message maps and launch info, with the container, smart-pointer,
 * exception and study-parameter helpers they use.
 */
internal partial class Module1 {
    /// <summary>
    /// Reports ready only when the window handle at offset 136 is nonzero and both gfu (given the
    /// sink pointer at 176) and gfv (given the host pointer at 172) return true. The &amp;&amp;
    /// chain stops at the first failure, so neither check runs while there is no window.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gby(DotNet.Window.ew* self)
    {
        int hasWindow;
        // A zero handle gives hasWindow 0, which makes the readiness test below false at once.
        if (*(int*)((nint)(void*)self + 136) == 0) {
            hasWindow = 0;
        } else {
            hasWindow = 1;
        }
        int result;
        // Offset 176 is the slot that gcr hands to ggb as a CWindowAxSink**, and offset 172 is the
        // slot it hands to gga as a CWindowAxHost**. The readiness test therefore looks at the
        // same two objects that gcr later releases.
        if ((byte)hasWindow != 0 && gfu((QUAREVIACommon.DotNet.Control.el*)(void*)self, *(int*)((nint)(void*)self + 176)) && gfv((QUAREVIACommon.DotNet.Control.el*)(void*)self, *(int*)((nint)(void*)self + 172))) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Forwards straight to gfh and adds no logic of its own.
    /// </summary>
    internal static unsafe void gcd(DotNet.Window.ew* self)
    {
        gfh(self);
    }
    /// <summary>
    /// Passes the host slot at 172 to gga together with the ATL object at 180, then passes the sink
    /// slot at 176 to ggb. Both are given the slot's address rather than its value, so each callee
    /// can act on the stored pointer itself.
    /// </summary>
    internal static unsafe void gcr(DotNet.Window.ew* self)
    {
        gga((QUAREVIACommon.DotNet.Control.el*)(void*)self, (DotNet.Window.Ax.CWindowAxHost**)((nint)(void*)self + 172), (ATL.ga*)((nint)(void*)self + 180));
        ggb((QUAREVIACommon.DotNet.Control.el*)(void*)self, (DotNet.Window.Ax.CWindowAxSink**)((nint)(void*)self + 176));
    }
    /// <summary>
    /// An intentionally empty override; calling it has no effect.
    /// </summary>
    internal static unsafe void gcv(DotNet.Window.ew* self)
    {
    }
    /// <summary>
    /// Returns whatever map gft supplies, ignoring self, so every instance of this type shares one
    /// message map.
    /// </summary>
    internal static unsafe AFX_MSGMAP* gdj(DotNet.Window.ew* self)
    {
        return gft();
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gdk(DotNet.Window.ev* self)
    {
        int result;
        if (gby((DotNet.Window.ew*)(void*)self) && ggg((QUAREVIACommon.DotNet.Control.el*)(void*)self, *(int*)((nint)(void*)self + 188))) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Clean-up order is the tabbed host at 188 first, then the host at 172 with its ATL object at
    /// 180, and the sink at 176 last. This order is the reverse of the layering used by the
    /// readiness checks.
    /// </summary>
    internal static unsafe void gdm(DotNet.Window.ev* self)
    {
        ggi((QUAREVIACommon.DotNet.Control.el*)(void*)self, (DotNet.Window.Ax.CTabbedWindowAxHost**)((nint)(void*)self + 188));
        gga((QUAREVIACommon.DotNet.Control.el*)(void*)self, (DotNet.Window.Ax.CWindowAxHost**)((nint)(void*)self + 172), (ATL.ga*)((nint)(void*)self + 180));
        ggb((QUAREVIACommon.DotNet.Control.el*)(void*)self, (DotNet.Window.Ax.CWindowAxSink**)((nint)(void*)self + 176));
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gdo(DotNet.Window.ev* self)
    {
        // Here self points 184 bytes into the object, so subtracting 184 recovers the full ev
        // before calling gge with false.
        return gge((DotNet.Window.ev*)((nint)(void*)self - 184), false);
    }
    internal static unsafe AFX_MSGMAP* gdr(DotNet.Window.ev* self)
    {
        return ggf();
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gdw(Monitor.mx* self)
    {
        int result;
        if (gdk((DotNet.Window.ev*)(void*)self) && ggn((QUAREVIACommon.DotNet.Control.el*)(void*)self, *(int*)((nint)(void*)self + 308), (ATL.pr*)((nint)(void*)self + 312))) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    internal static unsafe AFX_MSGMAP* gec(Monitor.mx* self)
    {
        return ggm();
    }
    internal static unsafe void gee(Monitor.mx* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool i_isVisualParametersContextSelected)
    {
        // Compares the stored byte at offset 40 with the new flag normalised to 0 or 1. Setting
        // the flag to its current value therefore does nothing and does not call ggk again.
        if (*(byte*)((nint)(void*)self + 40) != (!i_isVisualParametersContextSelected ? 0 : 1)) {
            *(bool*)((nint)(void*)self + 40) = i_isVisualParametersContextSelected;
            // self is an interior pointer located 296 bytes into the mx, so this converts it back
            // to the whole object before refreshing through ggk.
            ggk((Monitor.mx*)((nint)(void*)self - 296));
        }
    }
    /// <summary>
    /// Accepts null and then does nothing. Otherwise it calls imj on the listener before freeing
    /// its memory, so the listener must not be used after this call.
    /// </summary>
    internal static unsafe void gel(CQFormulaChangeListener* listener)
    {
        if (listener != null) {
            imj(listener);
            delete((void*)listener);
        }
    }
    /// <summary>
    /// Only reinterprets fw as its gd base and passes it to gfg.
    /// </summary>
    internal static unsafe void gen(QUAREVIACommon.DotNet.Template.fw* self)
    {
        gfg((QUAREVIACommon.DotNet.Template.gd*)(void*)self);
    }
    internal static unsafe void geq(boost.fz* self)
    {
        gfe((boost.ge*)(void*)self);
    }
    internal static unsafe void gfa(std.pa* self)
    {
        gfd(self);
    }
    /// <summary>
    /// A host counts as created only when the pointer is non-null and the int at offset 4 of the
    /// host is nonzero. The null check runs first, so a null host is never dereferenced.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ggq(QUAREVIACommon.DotNet.Utils.CSeparateThreadAxConstructor* self, Monitor.CInstrumentMonitorAxHost* i_pcHost)
    {
        int result;
        if (i_pcHost != null && *(int*)((nint)(void*)i_pcHost + 4) != 0) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ggw(QUAREVIACommon.DotNet.Template.fo* self)
    {
        int result;
        if (*(int*)((nint)(void*)self + 28) != 0 && *(int*)((nint)(void*)self + 24) != 0) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ghw(QUAREVIACommon.DotNet.Utils.CSeparateThreadAxConstructor* self, DotNet.Window.Ax.CWindowAxHost* i_pcHost)
    {
        int result;
        if (i_pcHost != null && *(int*)((nint)(void*)i_pcHost + 4) != 0) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gig(QUAREVIACommon.DotNet.Utils.CSeparateThreadAxConstructor* self, DotNet.Window.Ax.CTabbedWindowAxHost* i_pcHost)
    {
        int result;
        if (i_pcHost != null && *(int*)((nint)(void*)i_pcHost + 4) != 0) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Message-style handler that ignores A_0 and A_1. It clears the int at offset 340 before
    /// calling ggk, so ggk always sees it as zero, and it always returns 1.
    /// </summary>
    internal static unsafe int gin(Monitor.mx* self, uint A_0, int A_1)
    {
        *(int*)((nint)(void*)self + 340) = 0;
        ggk(self);
        return 1;
    }
    /// <summary>
    /// Passes the field at 308 to ilh, ignores both arguments, and always returns 1.
    /// </summary>
    internal static unsafe int gir(Monitor.mx* self, uint A_0, int A_1)
    {
        ilh(*(int*)((nint)(void*)self + 308));
        return 1;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gkh(QUAREVIACommon.DotNet.Utils.CSeparateThreadAxConstructor* self, Monitor.CMonitorAxFeedback* i_pcHost)
    {
        int result;
        if (i_pcHost != null && *(int*)((nint)(void*)i_pcHost + 4) != 0) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Offsets 0, 4, 8 and 12 of the CRect hold left, top, right and bottom. For example, a rect of
    /// (10, 20, 110, 70) gives a size of 100 by 50. An inverted rect gives negative values and is
    /// not clamped.
    /// </summary>
    internal static unsafe CSize* gom(CRect* rect, CSize* size)
    {
        *(int*)size = *(int*)((nint)(void*)rect + 8) - *(int*)rect;
        *(int*)((nint)(void*)size + 4) = *(int*)((nint)(void*)rect + 12) - *(int*)((nint)(void*)rect + 4);
        // Returns the caller's buffer, so the call can be used inline as an expression.
        return size;
    }
    internal static int _AfxInitManaged()
    {
        return 0;
    }
    /// <summary>
    /// Compares the two GUIDs byte by byte across all 16 bytes and returns 0 at the first byte that
    /// differs. It returns 1 only when every byte matches, which keeps the int-style 0/1 result of
    /// the Windows macro.
    /// </summary>
    internal static unsafe int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        byte* left = (byte*)rguid1;
        byte* right = (byte*)rguid2;
        for (int index = 0; index < 16; index++)
        {
            if (left[index] != right[index]) {
                return 0;
            }
        }
        return 1;
    }
    /// <summary>
    /// Follows the GCHandle stored in the handle's first word back to its managed wrapper and
    /// returns the ComponentManagerAx it holds. It depends on gsn having stored that handle and on
    /// gpm not yet having freed it.
    /// </summary>
    internal static unsafe QUAREVIA.Framework.Interop.Components.ComponentManagerAx goo(DotNet.ComponentManager.CComponentManagerHandle* self)
    {
        return gpn((xt*)(void*)self).GetObject();
    }
    /// <summary>
    /// Reads the counter pointer at offset 4 and passes it to euz only when it is nonzero, so an
    /// empty holder releases nothing.
    /// </summary>
    internal static unsafe void goy(boost.xr* self)
    {
        uint counter;
        counter = *(uint*)((nint)(void*)self + 4);
        if (counter != 0) {
            euz(counter);
        }
    }
    internal static unsafe void goz(boost.xs* self)
    {
        uint counter;
        counter = *(uint*)((nint)(void*)self + 4);
        if (counter != 0) {
            euz(counter);
        }
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void gpm(xt* self)
    {
        // Frees the GCHandle stored in the first word. The slot is then zeroed so the freed handle
        // value is not kept.
        System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*)self)).Free();
        *(int*)self = 0;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe DotNet.CDotNetObjectWrapper<QUAREVIA.Framework.Interop.Components.ComponentManagerAx> gpn(xt* self)
    {
        // The stored handle's Target is cast to the wrapper type. A target of any other type would
        // raise InvalidCastException here.
        return (DotNet.CDotNetObjectWrapper<QUAREVIA.Framework.Interop.Components.ComponentManagerAx>)System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*)self)).Target;
    }
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void gpp(ov* self)
    {
        System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(int*)self)).Free();
        *(int*)self = 0;
    }
    /// <summary>
    /// The first word of the boost object is used directly as the handle pointer and passed on to
    /// gqf.
    /// </summary>
    internal static unsafe void gpr(boost.xw* self)
    {
        gqf((DotNet.ComponentManager.CComponentManagerHandle*)*(int*)self);
    }
    /// <summary>
    /// Accepts null and then does nothing. Otherwise it frees the managed GCHandle through gpm
    /// before freeing the native handle, because deleting first would leave the GCHandle
    /// unreachable.
    /// </summary>
    internal static unsafe void gqf(DotNet.ComponentManager.CComponentManagerHandle* handle)
    {
        if (handle != null) {
            gpm((xt*)handle);
            delete((void*)handle);
        }
    }
    /// <summary>
    /// Always returns null whatever type is asked for, so any lookup through this object finds
    /// nothing.
    /// </summary>
    internal static unsafe void* gqu(boost.detail.yd* self, type_info* A_0)
    {
        return (void*)0;
    }
    internal static unsafe void* gqv(boost.detail.yd* self)
    {
        return (void*)0;
    }
    internal static unsafe void* gqx(boost.detail.ye* self, type_info* A_0)
    {
        return (void*)0;
    }
    internal static unsafe void* gqy(boost.detail.ye* self)
    {
        return (void*)0;
    }
    internal static unsafe void gre(boost.detail.yf* self)
    {
        // The preference-manager handle pointer lives at offset 12. grj accepts it even when it is
        // null.
        grj((DotNet.PreferenceManager.CPreferenceManagerHandle*)*(int*)((nint)(void*)self + 12));
    }
    internal static unsafe void* grf(boost.detail.yf* self, type_info* A_0)
    {
        return (void*)0;
    }
    internal static unsafe void* grg(boost.detail.yf* self)
    {
        return (void*)0;
    }
    /// <summary>
    /// Mirrors gqf for preference handles: it frees the GCHandle through gpp and then deletes the
    /// native memory, and it skips both steps on null.
    /// </summary>
    internal static unsafe void grj(DotNet.PreferenceManager.CPreferenceManagerHandle* handle)
    {
        if (handle != null) {
            gpp((ov*)handle);
            delete((void*)handle);
        }
    }
    /// <summary>
    /// Passes the builder to iaw as if it were a CLog, so the builder must begin with CLog's
    /// layout.
    /// </summary>
    internal static unsafe void grx(DotNet.ExpressionResolutionManager.CExpressionResolutionManagerAxBuilder* self)
    {
        iaw((QUAREVIACommon.DotNet.CLog*)self);
    }
    internal static unsafe xt* gsn(xt* self, DotNet.CDotNetObjectWrapper<QUAREVIA.Framework.Interop.Components.ComponentManagerAx> t)
    {
        *(int*)self = (int)System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc((System.Object)t));
        return self;
    }
    /// <summary>
    /// Same release as gqf, but reads the handle pointer from the first word of the std object.
    /// </summary>
    internal static unsafe void gsr(std.ys* self)
    {
        DotNet.ComponentManager.CComponentManagerHandle* handle;
        handle = (DotNet.ComponentManager.CComponentManagerHandle*)*(int*)self;
        if (handle != null) {
            gpm((xt*)handle);
            delete((void*)handle);
        }
    }
    /// <summary>
    /// Skips a null factory. Otherwise it calls iom on the factory and then deletes it.
    /// </summary>
    internal static unsafe void gsv(std.yw* self)
    {
        DotNet.CComponentsFactory* factory;
        factory = (DotNet.CComponentsFactory*)*(int*)self;
        if (factory != null) {
            iom(factory);
            delete((void*)factory);
        }
    }
    /// <summary>
    /// Allocates 920 raw bytes and builds the document with gus. If gus throws, constructed stays
    /// false and the finally block frees the memory through the unwind helper, so a failed
    /// construction does not leak. If the allocation returns null, the result is null and no
    /// cleanup runs.
    /// </summary>
    internal static unsafe CObject* gum()
    {
        Monitor.CPortfolioMonitorDoc* document;
        Monitor.CPortfolioMonitorDoc* result;
        bool constructed;
        document = (Monitor.CPortfolioMonitorDoc*)@new(920);
        result = null;
        constructed = false;
        try {
            if (document != null) {
                result = gus(document);
            }
            constructed = true;
        }
        finally {
            if (!constructed) {
                ___CxxCallUnwindDelDtor(&eul, (void*)document);
            }
        }
        return (CObject*)result;
    }
    internal static unsafe CRuntimeClass* gun()
    {
        return ikw();
    }
    internal static unsafe AFX_MSGMAP* guq(Monitor.CPortfolioMonitorDoc* self)
    {
        return gur();
    }
    internal static unsafe Monitor.MonitorOptionPricingContextHolder* gut(Monitor.CPortfolioMonitorDoc* self)
    {
        // Returns the pricing-context pointer stored at offset 916 without a null check; the same
        // field is given to ipm and iph below.
        return (Monitor.MonitorOptionPricingContextHolder*)*(int*)((nint)(void*)self + 916);
    }
    internal static unsafe LaunchInfo* guz(Monitor.CPortfolioMonitorDoc* self)
    {
        // Takes the base LaunchInfo from gwm and then lets ipm add the pricing context at 916 to
        // it before returning it.
        LaunchInfo* launchInfo;
        launchInfo = gwm((DotNet.Window.eq*)(void*)self);
        ipm((LaunchInfo*)(void*)launchInfo, *(int*)((nint)(void*)self + 916));
        return launchInfo;
    }
    internal static unsafe ushort gvc(Monitor.CPortfolioMonitorDoc* self)
    {
        // A fixed value of 3 for every document, independent of its state.
        return 3;
    }
    internal static unsafe void gvh(Monitor.CPortfolioMonitorDoc* self)
    {
        // gvk is evaluated first and its result goes to ipn; ipk then runs on the same document
        // afterwards.
        ipn((QUAREVIADoc*)(void*)self, gvk(self));
        ipk((QUAREVIADoc*)(void*)self);
    }
    internal static unsafe void gvi(Monitor.CPortfolioMonitorDoc* self, ATL.cz* i_customViewName)
    {
        gxe((DotNet.Window.eq*)(void*)self, i_customViewName);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gvm(Monitor.CPortfolioMonitorDoc* self, Archive* io_rArchive)
    {
        int result;
        bool isBaseSerialized;
        // The base state is saved or loaded first and its result is stored. Because iph is written
        // first in the condition, it always runs as well, so a failure in the base step still lets
        // the pricing context be processed.
        isBaseSerialized = gxm((Monitor.eo*)(void*)self, (Archive*)io_rArchive);
        if (iph(*(int*)((nint)(void*)self + 916), (Archive*)io_rArchive) && isBaseSerialized) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// This type has no name to give and returns null.
    /// </summary>
    internal static unsafe sbyte* gvp(DotNet.Window.eq* self)
    {
        return null;
    }
    internal static unsafe void gvu(boost.er* self)
    {
        uint pointer;
        // Reads the intrusive pointer held in the first word and releases it only when it is
        // non-null.
        pointer = *(uint*)((nint)(void*)self);
        if (pointer != 0) {
            intrusive_ptr_release(pointer);
        }
    }
    internal static unsafe void gvz(std.zd* self)
    {
        delete((void*)*(int*)self);
    }
    /// <summary>
    /// Zeroes both words first so the object is in a defined empty state, then stores gwi's result
    /// in the first word. _Parg and _Al are not used.
    /// </summary>
    internal static unsafe std.za* gwa(std.za* self, std.vj* _Parg, std.zf* _Al)
    {
        *(int*)self = 0;
        *(int*)((nint)(void*)self + 4) = 0;
        *(int*)self = gwi((std.zh*)(void*)self);
        return self;
    }
    internal static unsafe std.zj* gwe(std.zj* self, std.zg* _Pnode, std.zi* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }
    /// <summary>
    /// ikr always receives the new type and size. The cached type at 908 is updated, and gya
    /// called, only when the type actually changes. For example, two calls with the same type run
    /// gya once at most.
    /// </summary>
    internal static unsafe void gwx(DotNet.Window.eq* self, uint i_cnType, int i_nCX, int i_nCY)
    {
        ikr((QUAREVIADoc*)(void*)self, i_cnType, i_nCX, i_nCY);
        if (*(int*)((nint)(void*)self + 908) != (int)i_cnType) {
            *(int*)((nint)(void*)self + 908) = (int)i_cnType;
            gya(self);
        }
    }
    internal static unsafe void gxc(DotNet.Window.eq* self, ATL.cz* i_crsCustomViewName)
    {
        // Copies the custom view name into the string held at offset 904 using hzb.
        hzb((ATL.cz*)((nint)(void*)self + 904), (ATL.cz*)i_crsCustomViewName);
    }
    internal static unsafe QUAREVIACommon.DotNet.CDomain* gxh(Monitor.eo* self)
    {
        Monitor.CMonitorManager* manager;
        // Uses the cached manager bda when it is set and otherwise obtains one from eyk; either
        // way the manager goes to gpc to produce the domain.
        if (bda != null) {
            manager = bda;
        } else {
            manager = eyk();
        }
        return gpc((Monitor.CMonitorManager*)(void*)manager);
    }
    internal static unsafe int gxi(Monitor.eo* self)
    {
        int result;
        // The result is 1 only if gyd passes and the byte flag at 912 is set. Returning int rather
        // than bool keeps the 0/1 convention.
        if (gyd(self) && *(byte*)((nint)(void*)self + 912) != 0) {
            result = 1;
        } else {
            result = 0;
        }
        return result;
    }
    /// <summary>
    /// Has an empty body: _Ptr is accepted but nothing is done with it.
    /// </summary>
    internal static unsafe void gxo(std.zk* self, std.zg** _Ptr)
    { }
    internal static unsafe std.zg* gxp(uint _Count, std.zg* __unnamed001)
    {
        void* storage;
        storage = null;
        // A count of 0 allocates nothing and returns null without calling hyz.
        if (_Count != 0) {
            // Each node is 28 bytes. 153391689 × 28 = 4294967292, the largest product that still
            // fits in 32 bits, while 153391690 × 28 would wrap. Larger counts therefore go to hyz
            // instead of producing an undersized buffer.
            if (153391689 < _Count) {
                hyz();
                return null;
            }
            storage = @new(_Count * 28);
            // A failed allocation is reported through hyz as well. The function returns null in
            // both failure cases, in case hyz returns.
            if (storage == null) {
                hyz();
                return null;
            }
        }
        return (std.zg*)storage;
    }
    /// <summary>
    /// Copies both 32-bit words and returns self, so assignments can be chained.
    /// </summary>
    internal static unsafe std.zm* gyq(std.zm* self, std.zm* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)((nint)(void*)self + 4) = *(int*)((nint)(void*)_Right + 4);
        return self;
    }
    /// <summary>
    /// Fixed ids for the view, answered without looking at any state.
    /// </summary>
    internal static unsafe uint gyx(Monitor.CPortfolioMonitorView* self)
    {
        return 36099;
    }
    internal static unsafe uint gyy(Monitor.CPortfolioMonitorView* self)
    {
        return 36589;
    }
    internal static unsafe uint gyz(Monitor.CPortfolioMonitorView* self)
    {
        return 36098;
    }
    internal static unsafe void gzu(COrderUID* self)
    {
        // Only the string at offset 4 of the order id is destroyed, through hzg.
        hzg((ATL.cz*)((nint)(void*)self + 4));
    }
    /// <summary>
    /// Same guarded creation pattern as gum: 424 bytes are built by hab and freed through the
    /// unwind helper if hab throws.
    /// </summary>
    internal static unsafe CObject* gzv()
    {
        Monitor.CPortfolioMonitorView* view;
        Monitor.CPortfolioMonitorView* result;
        bool constructed;
        view = (Monitor.CPortfolioMonitorView*)@new(424);
        result = null;
        constructed = false;
        try {
            if (view != null) {
                result = hab(view);
            }
            constructed = true;
        }
        finally {
            if (!constructed) {
                ___CxxCallUnwindDelDtor(&eul, (void*)view);
            }
        }
        return (CObject*)result;
    }
    internal static unsafe CRuntimeClass* gzw()
    {
        return iod();
    }
    internal static unsafe AFX_MSGMAP* gzz(Monitor.CPortfolioMonitorView* self)
    {
        return haa();
    }
    internal static unsafe int hag(Monitor.CPortfolioMonitorView* self, LaunchInfo* i_pLaunchInfo)
    {
        Monitor.PortfolioMonitorLaunchInfoHints* hints;
        // The optional hints pointer sits at offset 196 of LaunchInfo. When it is present, its
        // first int is copied into the view at 416; when it is absent, the old value is kept.
        hints = (Monitor.PortfolioMonitorLaunchInfoHints*)*(int*)((nint)(void*)i_pLaunchInfo + 196);
        if (hints != null) {
            *(int*)((nint)(void*)self + 416) = *(int*)hints;
        }
        // The base launch in hdm runs whether or not hints were present.
        return hdm((DotNet.Window.en*)(void*)self, (LaunchInfo*)(void*)i_pLaunchInfo);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool hal(Monitor.CPortfolioMonitorView* self)
    {
        int result;
        // The view is ready only when the monitor base (hff) is ready and hfv also accepts the
        // field at 400 with the ATL object at 404.
        if (hff((Monitor.my*)(void*)self) && hfv((QUAREVIACommon.DotNet.Control.el*)(void*)self, *(int*)((nint)(void*)self + 400), (ATL.zv*)((nint)(void*)self + 404))) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    internal static unsafe int han(Monitor.CPortfolioMonitorView* self)
    {
        int result;
        // The byte flag at 409, also returned by hcl, selects 11 when clear and 16 when set; 11
        // matches the base default in hct.
        if (*(byte*)((nint)(void*)self + 409) == 0) {
            result = 11;
        } else {
            result = 16;
        }
        return result;
    }
    internal static unsafe ushort hat(Monitor.CPortfolioMonitorView* self)
    {
        return 1;
    }
    internal static unsafe void hay(Monitor.CPortfolioMonitorView* self, ATL.cz* i_symbol)
    {
        hau(self, (ATL.cz*)i_symbol);
    }
    internal static unsafe void hbl(Monitor.CPortfolioMonitorView* self)
    {
        hfk((Monitor.my*)(void*)self);
    }
    internal static unsafe void hbn(Monitor.CPortfolioMonitorView* self)
    {
        iqe(*(int*)((nint)(void*)self + 400));
    }
    internal static unsafe void hbw(Monitor.CPortfolioMonitorView* self)
    {
        hcb(self);
    }
    internal static unsafe int hbz(Monitor.CPortfolioMonitorView* self, tagMSG* i_pMsg)
    {
        // In tagMSG the message is at offset 4 and wParam at offset 8. The values 256 and 122 are
        // WM_KEYDOWN and VK_F11, so pressing F11 runs hcb and returns 1 to mark the message as
        // handled. Every other message goes to the base heb.
        if (*(int*)((nint)(void*)i_pMsg + 4) == 256 && *(int*)((nint)(void*)i_pMsg + 8) == 122) {
            hcb(self);
            return 1;
        }
        return heb((DotNet.Window.en*)(void*)self, (tagMSG*)(void*)i_pMsg);
    }
    internal static unsafe int hca(Monitor.CPortfolioMonitorView* self)
    {
        int result;
        // Picks 36263 when hev returns true and 36264 when it returns false.
        if (!hev((DotNet.Window.em*)(void*)self)) {
            result = 36264;
        } else {
            result = 36263;
        }
        return result;
    }
    internal static unsafe void hci(boost.zw* self)
    {
        uint counter;
        counter = *(uint*)((nint)(void*)self + 4);
        if (counter != 0) {
            euz(counter);
        }
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool hcl(Monitor.CPortfolioMonitorView* self)
    {
        return *(byte*)((nint)(void*)self + 409) != 0;
    }
    internal static unsafe void hcq(boost.zu* self)
    {
        uint counter;
        counter = *(uint*)((nint)(void*)self + 4);
        if (counter != 0) {
            euz(counter);
        }
    }
    internal static unsafe void hcs(std.zx* self)
    {
        hde(self);
    }
    internal static unsafe int hct(Monitor.my* self)
    {
        return 11;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool hcw(DotNet.Window.en* self)
    {
        return true;
    }
    internal static unsafe int hcx(DotNet.Window.en* self)
    {
        return -1;
    }
    internal static unsafe void hde(std.zx* self)
    {
        // A null buffer pointer means there is nothing to free. After hza runs and the buffer is
        // deleted, all three words (begin, end and capacity) are zeroed, so calling this again is
        // harmless.
        if (*(int*)self != 0) {
            hza((std._Container_base0*)(void*)self);
            delete((void*)*(int*)self);
            *(int*)self = 0;
            *(int*)((nint)(void*)self + 4) = 0;
            *(int*)((nint)(void*)self + 8) = 0;
        }
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool hdf(DotNet.Window.en* self)
    {
        int hasWindow;
        if (*(int*)((nint)(void*)self + 136) == 0) {
            hasWindow = 0;
        } else {
            hasWindow = 1;
        }
        int result;
        if ((byte)hasWindow != 0 && gfu((QUAREVIACommon.DotNet.Control.el*)(void*)self, *(int*)((nint)(void*)self + 176)) && gfv((QUAREVIACommon.DotNet.Control.el*)(void*)self, *(int*)((nint)(void*)self + 172))) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Forwards straight to hgc and adds no logic of its own.
    /// </summary>
    internal static unsafe void hdk(DotNet.Window.en* self)
    {
        hgc(self);
    }
    /// <summary>
    /// Releases the host at 172 with its ATL object at 180, then the sink at 176, in the same order
    /// as gcr.
    /// </summary>
    internal static unsafe void hdy(DotNet.Window.en* self)
    {
        gga((QUAREVIACommon.DotNet.Control.el*)(void*)self, (DotNet.Window.Ax.CWindowAxHost**)((nint)(void*)self + 172), (ATL.ga*)((nint)(void*)self + 180));
        ggb((QUAREVIACommon.DotNet.Control.el*)(void*)self, (DotNet.Window.Ax.CWindowAxSink**)((nint)(void*)self + 176));
    }
    internal static unsafe void hec(DotNet.Window.en* self)
    {
    }
    internal static unsafe AFX_MSGMAP* heq(DotNet.Window.en* self)
    {
        return hgo();
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool her(DotNet.Window.em* self)
    {
        int result;
        if (hdf((DotNet.Window.en*)(void*)self) && ggg((QUAREVIACommon.DotNet.Control.el*)(void*)self, *(int*)((nint)(void*)self + 188))) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    /// <summary>
    /// Releases the tabbed host first, then the host with its ATL object, and the sink last, as gdm
    /// does.
    /// </summary>
    internal static unsafe void het(DotNet.Window.em* self)
    {
        ggi((QUAREVIACommon.DotNet.Control.el*)(void*)self, (DotNet.Window.Ax.CTabbedWindowAxHost**)((nint)(void*)self + 188));
        gga((QUAREVIACommon.DotNet.Control.el*)(void*)self, (DotNet.Window.Ax.CWindowAxHost**)((nint)(void*)self + 172), (ATL.ga*)((nint)(void*)self + 180));
        ggb((QUAREVIACommon.DotNet.Control.el*)(void*)self, (DotNet.Window.Ax.CWindowAxSink**)((nint)(void*)self + 176));
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool hew(DotNet.Window.em* self)
    {
        // Like gdo: the pointer is 184 bytes into the object, so it is moved back before calling
        // hgt with false.
        return hgt((DotNet.Window.em*)((nint)(void*)self - 184), false);
    }
    internal static unsafe AFX_MSGMAP* hez(DotNet.Window.em* self)
    {
        return hgu();
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool hff(Monitor.my* self)
    {
        int result;
        if (her((DotNet.Window.em*)(void*)self) && ggn((QUAREVIACommon.DotNet.Control.el*)(void*)self, *(int*)((nint)(void*)self + 308), (ATL.pr*)((nint)(void*)self + 312))) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    internal static unsafe AFX_MSGMAP* hfp(Monitor.my* self)
    {
        return hfo();
    }
    internal static unsafe void hfr(Monitor.my* self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool i_isVisualParametersContextSelected)
    {
        // As in gee, the store and the hfj refresh happen only when the flag changes, and the
        // pointer is moved back by 296 to reach the whole my.
        if (*(byte*)((nint)(void*)self + 40) != (!i_isVisualParametersContextSelected ? 0 : 1)) {
            *(bool*)((nint)(void*)self + 40) = i_isVisualParametersContextSelected;
            hfj((Monitor.my*)((nint)(void*)self - 296));
        }
    }
    /// <summary>
    /// Clears the int at offset 340 before hfj runs, ignores both arguments, and always returns 1.
    /// </summary>
    internal static unsafe int hha(Monitor.my* self, uint A_0, int A_1)
    {
        *(int*)((nint)(void*)self + 340) = 0;
        hfj(self);
        return 1;
    }
    /// <summary>
    /// Passes the field at 308 to ilh and always returns 1.
    /// </summary>
    internal static unsafe int hhe(Monitor.my* self, uint A_0, int A_1)
    {
        ilh(*(int*)((nint)(void*)self + 308));
        return 1;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool hih(QUAREVIACommon.DotNet.Utils.CSeparateThreadAxConstructor* self, Monitor.CPortfolioMonitorAxHost* i_pcHost)
    {
        int result;
        if (i_pcHost != null && *(int*)((nint)(void*)i_pcHost + 4) != 0) {
            result = 1;
        } else {
            result = 0;
        }
        return (byte)result != 0;
    }
    internal static unsafe void* hjb(boost.detail.aal* self, type_info* A_0)
    {
        return (void*)0;
    }
    internal static unsafe void* hjc(boost.detail.aal* self)
    {
        return (void*)0;
    }
    internal static unsafe void hln()
    {
        // Registers hlo to run when the process exits; it is not called here.
        _atexit_m(&hlo);
    }
    internal static unsafe void hlq(std.out_of_range* self)
    {
        // The out_of_range is destroyed through its std::exception base.
        hyt((std.exception*)(void*)self);
    }
    internal static unsafe void hlt(boost.bad_weak_ptr* self)
    {
        hyt((std.exception*)(void*)self);
    }
    internal static unsafe void hlv(boost.numeric.negative_overflow* self)
    {
        // The numeric-cast errors are destroyed through the std::bad_cast base shared by all
        // three.
        ise((std.bad_cast*)(void*)self);
    }
    internal static unsafe void hlw(boost.numeric.positive_overflow* self)
    {
        ise((std.bad_cast*)(void*)self);
    }
    internal static unsafe void hly(boost.numeric.bad_numeric_cast* self)
    {
        ise((std.bad_cast*)(void*)self);
    }
    internal static unsafe void hme()
    {
        // Fills the static duh with the value returned by irt; hmf does the same for ede.
        duh = irt();
    }
    internal static unsafe void hmf()
    {
        ede = irt();
    }
    internal static unsafe void hmg()
    {
        // Fills the static dyn with the value returned by iru.
        dyn = iru();
    }
    internal static unsafe void hmi(boost.gregorian.bad_day_of_month* self)
    {
        hyt((std.exception*)(void*)self);
    }
    internal static unsafe void hmk(boost.gregorian.bad_year* self)
    {
        hyt((std.exception*)(void*)self);
    }
    internal static unsafe void hmm(boost.gregorian.bad_month* self)
    {
        hyt((std.exception*)(void*)self);
    }
    internal static unsafe void hmr(AutomationObjectsCollection* self)
    {
        // The collection is destroyed through its AutomationObject base.
        ibb((AutomationObject*)(void*)self);
    }
    internal static unsafe void hnd(StudyTextPropertiesParm* self)
    {
        // Each study parameter below is torn down through the StudyParmDef base with hmy, except
        // trade-select, which goes through its StudyChoiceParm base.
        hmy((StudyParmDef*)(void*)self);
    }
    internal static unsafe void hnj(StudyColorSignalParm* self)
    {
        hmy((StudyParmDef*)(void*)self);
    }
    internal static unsafe void hnn(StudyAutoTradeParm* self)
    {
        hmy((StudyParmDef*)(void*)self);
    }
    internal static unsafe void hnp(StudyTimeParm* self)
    {
        hmy((StudyParmDef*)(void*)self);
    }
    internal static unsafe void hnv(StudyCheckParm* self)
    {
        hmy((StudyParmDef*)(void*)self);
    }
    internal static unsafe void hoa(StudyStringParm* self)
    {
        hmy((StudyParmDef*)(void*)self);
    }
    internal static unsafe void hoc(StudyTimeRangeParm* self)
    {
        hmy((StudyParmDef*)(void*)self);
    }
    internal static unsafe void hoe(StudyStartTimeParm* self)
    {
        hmy((StudyParmDef*)(void*)self);
    }
    internal static unsafe void hog(StudyTradeSelectParm* self)
    {
        // Trade-select parameters are destroyed through hnf, the choice-parameter base.
        hnf((StudyChoiceParm*)(void*)self);
    }
    internal static unsafe void hor(StudyStaticTextParm* self)
    {
        hmy((StudyParmDef*)(void*)self);
    }
    internal static unsafe void hot(StudyShapeParm* self)
    {
        hmy((StudyParmDef*)(void*)self);
    }
    internal static unsafe void hov(boost.io.format_error* self)
    {
        hyt((std.exception*)(void*)self);
    }
    internal static unsafe void hox(boost.io.bad_format_string* self)
    {
        hyt((std.exception*)(void*)self);
    }
    internal static unsafe void hoy(std.eh* self)
    {
        hpd(self);
    }
    internal static unsafe void hoz(std.abr* self)
    {
        hpf(self);
    }
    internal static unsafe void hpa(std.abt* self)
    {
        // Deletes the pointer held in the first word, without any check of its own.
        delete((void*)*(int*)self);
    }
    internal static unsafe void hpc(std.eh* self, QString* _First, QString* _Last)
    {
        QString* current;
        current = _First;
        // An empty range (_First equal to _Last) destroys nothing. Otherwise each QString is
        // destroyed with hzg, moving 4 bytes at a time, and _Last itself is never touched.
        if (_First != _Last) {
            while (true)
            {
                hzg((ATL.cz*)current);
                current = (QString*)((nint)current + 4);
                if (current == _Last)
                break;
            }
        }
    }
    internal static unsafe void hpd(std.eh* self)
    {
        // Like hde, but each stored QString is destroyed with hpc before the buffer is deleted;
        // afterwards the three words are zeroed.
        if (*(int*)self != 0) {
            hza((std._Container_base0*)(void*)self);
            hpc((std.eh*)(void*)self, (QString*)*(int*)self, (QString*)*(int*)((nint)(void*)self + 4));
            delete((void*)*(int*)self);
            *(int*)self = 0;
            *(int*)((nint)(void*)self + 4) = 0;
            *(int*)((nint)(void*)self + 8) = 0;
        }
    }
    internal static unsafe void hpf(std.abr* self)
    {
        StudyParmDef.Dependency* current;
        StudyParmDef.Dependency* end;
        if (*(int*)self != 0) {
            hza((std._Container_base0*)(void*)self);
            end = (StudyParmDef.Dependency*)*(int*)((nint)(void*)self + 4);
            // Each Dependency is 20 bytes. hqu is called on each element from begin up to end, and
            // the buffer is freed only after that.
            for (current = (StudyParmDef.Dependency*)*(int*)self;(nint)current != (nint)end;current = (StudyParmDef.Dependency*)((nint)current + 20))
            {
                hqu((StudyParmDef.Dependency*)current, 0);
            }
            delete((void*)*(int*)self);
            *(int*)self = 0;
            *(int*)((nint)(void*)self + 4) = 0;
            *(int*)((nint)(void*)self + 8) = 0;
        }
    }
    internal static unsafe void hph(std.abu* self, std.abw* _Pnode)
    {
        // Frees only the node memory and does not destroy its value.
        delete((void*)_Pnode);
    }
    internal static unsafe void hpj(std.abp* self, std.abw* _Rootnode)
    {
        std.abw* next;
        next = _Rootnode;
        // A nonzero byte at offset 13 marks the tree's end node, so erasing from it does nothing.
        // For each real node the code recurses into the child at offset 8, moves on to the child
        // at offset 0, destroys the string at 16 and deletes the node. Recursion depth therefore
        // follows only the chain of offset-8 children.
        if (*(byte*)((nint)(void*)_Rootnode + 13) == 0) {
            while (true)
            {
                hpj((std.abp*)(void*)self, (std.abw*)*(int*)((nint)(void*)next + 8));
                next = (std.abw*)*(int*)next;
                hzg((ATL.cz*)((nint)(void*)_Rootnode + 16));
                delete((void*)_Rootnode);
                _Rootnode = next;
                // The loop stops once the next node is the end node, which is never deleted here.
                if (*(byte*)((nint)(void*)next + 13) != 0)
                break;
            }
        }
    }
}
