/*
 * The forward-curve document and the start of its view: its launch info, titles, colors and
 * update hints, with the string, container, smart-pointer and exception helpers they use.
 */
unsafe partial class Module1
{
    /// <summary>
    /// Duplicates a zero-terminated string into a block from hys sized to fit it. A null source
    /// gives null and allocates nothing. For "ab" the scan stops at the terminator two bytes in, so
    /// size is 3 and strcpy_s copies both characters plus the terminator.
    /// </summary>
    internal static sbyte* epu(tp.TPVal* value, sbyte* lpszSrc)
    {
        sbyte* copy, end;
        if (lpszSrc == null)
            return null;
        end = lpszSrc;
        // The scan is skipped for an empty string, so end stays at the source and size becomes 1,
        // which still leaves room for the terminator.
        if (*lpszSrc != 0)
        {
            do
            {
                end = end + 1;
            } while (*end != 0);
        }
        uint size = (uint)(end - lpszSrc + 1);
        copy = (sbyte*)hys(size);
        strcpy_s(copy, size, lpszSrc);
        return copy;
    }

    internal static void eqc(OptionSymbol* symbol)
    {
        hyp((OptionSymbolBase*)symbol);
    }

    internal static void eri(QUAREVIAUserCtrl* control)
    {
    }

    internal static void erk(boost.ea* function)
    {
        erp(function);
    }

    internal static void ern(std.fc* holder)
    {
        // Frees the object whose address is stored in the holder's first word; the holder itself
        // is not cleared.
        delete((void*)*(int*)holder);
    }

    internal static void ert(std.ej* tree, std.ff* _Rootnode)
    {
        std.ff* node = _Rootnode;
        // A node whose byte at offset 13 is nonzero ends the walk, so passing such a node frees
        // nothing.
        if (*(sbyte*)((int)_Rootnode + 13) == 0)
        {
            do
            {
                // Recurses into the child stored at offset 8 and goes on with the child at offset
                // 0 in the loop, so only one branch uses the call stack. The node's value at
                // offset 16 is released through esm before the node memory is deleted.
                ert(tree, (std.ff*)*(int*)((int)node + 8));
                node = (std.ff*)*(int*)node;
                esm((std.fi*)((int)_Rootnode + 16));
                delete((void*)_Rootnode);
                _Rootnode = node;
            } while (*(sbyte*)((int)node + 13) == 0);
        }
    }

    internal static void erx()
    {
        // Registers ery with _atexit_m so that it runs at process exit.
        _atexit_m(ery);
    }

    internal static void ery()
    {
    }

    internal static void erz(boost.ft* pointer)
    {
        // The pointer's second word is the count object. Only a nonzero count is passed to euz, so
        // an empty pointer releases nothing.
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void etn(boost.bad_function_call* exception)
    {
        hyt((std.exception*)exception);
    }

    internal static void etp(ATL.CComBSTR* bstr)
    {
        // Frees the BSTR whose handle is held in the wrapper's first word; the wrapper keeps the
        // stale value afterwards.
        SysFreeString(*(int*)bstr);
    }

    internal static void etq(std.logic_error* exception)
    {
        hyt((std.exception*)exception);
    }

    internal static void ett(std.dq* target, std.dq* _Right)
    {
        // Moves one string object into another. When the word at offset 20 is below 16, the
        // characters sit inside the object itself, so size plus one bytes (the terminator
        // included) are copied byte by byte. For size 5 that is 6 bytes.
        if ((uint)*(int*)((int)_Right + 20) < 16)
        {
            uint count = (uint)(*(int*)((int)_Right + 16) + 1);
            if (count != 0)
            {
                memmove((void*)target, (void*)_Right, count);
            }
        }
        else
        {
            // Otherwise only the first word, the address of the outside buffer, is moved. The
            // source's word is then zeroed so that the buffer has only one owner.
            sbyte** place = (sbyte**)target;
            bool constructed = false;
            try
            {
                if (target != null)
                {
                    *(int*)target = *(int*)_Right;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)place, (void*)target);
                }
            }
            *(int*)_Right = 0;
        }
        *(int*)((int)target + 16) = *(int*)((int)_Right + 16);
        *(int*)((int)target + 20) = *(int*)((int)_Right + 20);
        // The size and the value at offset 20 have already been copied. eut with false then resets
        // the source so it can still be used or destroyed.
        eut(_Right, false, 0);
    }

    internal static std.dq* eua(std.dq* text, sbyte* _Ptr)
    {
        *(int*)((int)text + 16) = 0;
        *(int*)((int)text + 20) = 0;
        // Size and the value at offset 20 are zeroed and eut is called before any text is
        // assigned, so the object starts out as a valid empty string.
        eut(text, false, 0);
        sbyte* end;
        uint length;
        // The length excludes the terminator. For "abc" end stops three bytes past the start and
        // eur receives 3. An empty source gives 0 without a scan.
        if (*_Ptr == 0)
        {
            length = 0;
        }
        else
        {
            end = _Ptr;
            do
            {
                end = end + 1;
            } while (*end != 0);
            length = (uint)(end - _Ptr);
        }
        eur(text, _Ptr, length);
        return text;
    }

    internal static void eub(std.dq* text)
    {
        // Calls eut with true, unlike the moves above, which call it with false.
        eut(text, true, 0);
    }

    internal static void euc(std.runtime_error* exception)
    {
        hyt((std.exception*)exception);
    }

    internal static void euk(QString* text)
    {
        hzg((ATL.cz*)text);
    }

    internal static void eul(void* p)
    {
        delete(p);
    }

    internal static void eun(CObject* obj)
    {
    }

    internal static void euo(QGuid* guid)
    {
    }

    internal static void eup(TimeInterval* interval)
    {
    }

    internal static void delete(void* pointer, void* place)
    {
    }

    /// <summary>
    /// Calls hzg on each 4-byte element from _First up to, but not including, _Last. An empty range
    /// makes no calls. _Last must be reachable from _First in 4-byte steps, or the loop never ends.
    /// </summary>
    internal static void euv(std.eb* allocator, ATL.cz* _First, ATL.cz* _Last)
    {
        ATL.cz* current = _First;
        if (_First != _Last)
        {
            do
            {
                hzg(current);
                current = (ATL.cz*)((int)current + 4);
            } while (current != _Last);
        }
    }

    internal static void eva(boost.detail.shared_count* sharedCount)
    {
        // Here the count lives in the first word rather than at offset 4, so the layout differs
        // from the other pointer-release helpers.
        uint count = (uint)*(int*)sharedCount;
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void evd(PathFinderLibrary.logstream* log)
    {
        // The embedded stream begins 16 bytes into the log object. It passes through evb and then
        // hzv, in that order.
        PathFinderLibrary.logstream* stream = (PathFinderLibrary.logstream*)((int)log + 16);
        evb(stream);
        hzv((std.mz*)stream);
    }

    internal static void evh(std.nu* holder)
    {
        delete((void*)*(int*)holder);
    }

    /// <summary>
    /// Zeroes both words before calling evs, so evs sees an empty list. The pointer it returns is
    /// then kept in the first word.
    /// </summary>
    internal static std.nr* evi(std.nr* list, std.fb* _Parg, std.nw* _Al)
    {
        *(int*)list = 0;
        *(int*)((int)list + 4) = 0;
        *(int*)list = (int)evs((std.ny*)list);
        return list;
    }

    internal static void evl(std.ny* list, std.nx* _Pnode)
    {
        delete((void*)_Pnode);
    }

    internal static std.oa* evo(std.oa* iterator, std.nx* _Pnode, std.nz* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    /// <summary>
    /// Allocates room for _Count elements of 24 bytes each. A count of zero returns null without an
    /// error. The limit keeps the byte size within 32 bits: 178956970 × 24 = 4294967280, while one
    /// more element would wrap.
    /// </summary>
    internal static std.nx* evu(uint _Count, std.nx* unused)
    {
        void* memory = null;
        if (_Count != 0)
        {
            if (178956970U >= _Count)
            {
                memory = @new(_Count * 24);
            }
            // A count over the limit never reaches @new, so memory stays null and hyz is called,
            // just as when the allocation fails.
            if (memory == null)
            {
                hyz();
                return null;
            }
        }
        return (std.nx*)memory;
    }

    internal static void ewh(om* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void ewi(boost.dp* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static QUAREVIA.Framework.Core.PreferencesContract.IPreferenceManager ewj(DotNet.PreferenceManager.CPreferenceManagerHandle* handle)
    {
        // Resolves the managed wrapper behind the native handle through exe, then takes the
        // preference manager it holds.
        return exe((ov*)handle).GetObject();
    }

    internal static void ewq(boost.oo* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void ewx(StudyKeyContainer* container)
    {
        iav((Container*)container);
    }

    internal static void ewz(O_OrderPreservingContainer* container)
    {
        iav((Container*)container);
    }

    /// <summary>
    /// Appends one 4-byte element to the vector: the first word is the start, the second the end,
    /// the third the capacity end. The element is copied from _Val.
    /// </summary>
    internal static void exb(std.os* vector, DocType* _Val)
    {
        DocType* target;
        uint last = (uint)*(int*)((int)vector + 4);
        // Checks whether _Val points into the vector's own storage, because growing the vector
        // could move that storage and leave _Val pointing at freed memory.
        bool inside = !((uint)_Val >= last) && !((uint)*(int*)vector > (uint)_Val);
        if (inside)
        {
            // The element's position is saved as an index before exn may reallocate, and the
            // source address is rebuilt from the new start. With the start at 0x1000 and _Val at
            // 0x1008, the index is 2.
            int index = (int)_Val - *(int*)vector >> 2;
            // Grows the storage by one slot through exn only when the end has reached the
            // capacity.
            if ((int)last == *(int*)((int)vector + 8))
            {
                exn(vector, 1U);
            }
            DocType* source = (DocType*)(index * 4 + *(int*)vector);
            target = (DocType*)*(int*)((int)vector + 4);
            bool constructed = false;
            try
            {
                if (target != null)
                {
                    *(int*)target = *(int*)source;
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
            *(int*)((int)vector + 4) = *(int*)((int)vector + 4) + 4;
        }
        else
        {
            if ((int)last == *(int*)((int)vector + 8))
            {
                exn(vector, 1U);
            }
            target = (DocType*)*(int*)((int)vector + 4);
            bool constructed = false;
            try
            {
                if (target != null)
                {
                    *(int*)target = *(int*)_Val;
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
            *(int*)((int)vector + 4) = *(int*)((int)vector + 4) + 4;
        }
    }

    internal static void exc(std.os* vector)
    {
        exo(vector);
    }

    [System.Security.SecuritySafeCritical]
    internal static DotNet.CDotNetObjectWrapper<QUAREVIA.Framework.Core.PreferencesContract.IPreferenceManager> exe(ov* handle)
    {
        // The handle's first word holds a GCHandle value. Its Target is cast to the wrapper type,
        // so an object of any other type makes the cast throw.
        System.IntPtr pointer = new System.IntPtr(*(int*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)pointer;
        return (DotNet.CDotNetObjectWrapper<QUAREVIA.Framework.Core.PreferencesContract.IPreferenceManager>)gcHandle.Target;
    }

    internal static BarBuildSpec* exh(AO.ow* automationObject)
    {
        // Returns the pointer stored 20 bytes into the automation object; it is not copied.
        return (BarBuildSpec*)*(int*)((int)automationObject + 20);
    }

    internal static void exk(AO.ox* automationObject)
    {
        ibb((AutomationObject*)automationObject);
    }

    internal static void exo(std.os* vector)
    {
        // Frees the buffer only when one is set. All three words are then zeroed, so a second
        // call, or calling it on an empty vector, does nothing.
        if (*(int*)vector != 0)
        {
            hza((std._Container_base0*)vector);
            delete((void*)*(int*)vector);
            *(int*)vector = 0;
            *((int*)vector + 1) = 0;
            *((int*)vector + 2) = 0;
        }
    }

    /// <summary>
    /// Copies the elements in [_First, _Last) to _Dest and returns the address just past the last
    /// copy. memmove lets the ranges overlap. Three elements make 12 bytes, so _Dest plus 12 is
    /// returned.
    /// </summary>
    internal static DocType* eyw(DocType* _First, DocType* _Last, DocType* _Dest, std.oz* category, DocType* valueType, std._Scalar_ptr_iterator_tag iteratorTag)
    {
        uint byteCount;
        byteCount = (uint)(((int)_Last - (int)_First >> 2) * 4);
        return (DocType*)((int)memmove((void*)_Dest, (void*)_First, byteCount) + (int)byteCount);
    }

    internal static void eyx(std.invalid_argument* exception)
    {
        hyt((std.exception*)exception);
    }

    internal static sbyte* _tcsrchr(sbyte* _s1, uint _c)
    {
        // Finds the last occurrence of _c through _mbsrchr, which takes multibyte characters into
        // account, and returns null if there is none.
        return (sbyte*)_mbsrchr((byte*)_s1, _c);
    }

    internal static void ezc(std.nj* vector)
    {
        if (*(int*)vector != 0)
        {
            hza((std._Container_base0*)vector);
            delete((void*)*(int*)vector);
            *(int*)vector = 0;
            *((int*)vector + 1) = 0;
            *((int*)vector + 2) = 0;
        }
    }

    internal static void ezd(AutomationObjectWrapperArray* array)
    {
        // The array is released with the same routine as the vector type, so both must share the
        // three-word layout.
        ezc((std.nj*)array);
    }

    internal static void ezf(dr* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void ezg(boost.ds* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void ezh(boost.rh* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void ezi(boost.ri* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static CRuntimeClass* ezj()
    {
        return icq();
    }

    internal static std.rj* ezm(CCurveUpdateHint* hint)
    {
        // Returns the address of the hint's first member, at offset 4; fay clears the same member.
        return (std.rj*)((int)hint + 4);
    }

    internal static std.rk* ezn(CCurveUpdateHint* hint)
    {
        // Returns the address of the hint's second member, at offset 16, which begins 12 bytes
        // after the first.
        return (std.rk*)((int)hint + 16);
    }

    internal static int ezp(CCurveUpdateHint* hint)
    {
        // Returns 1 only when the words at offsets 4 and 8 are equal (no elements between start
        // and end) and the word at offset 20 is zero. Otherwise it returns 0.
        return *(int*)((int)hint + 4) == *(int*)((int)hint + 8) && *(int*)((int)hint + 20) == 0 ? 1 : 0;
    }

    internal static CObject* ezq()
    {
        CForwardCurveDoc* memory;
        CForwardCurveDoc* doc = null;
        // Allocates a 1000-byte block and constructs the document in it with ezv. If @new returns
        // null, the result is null.
        memory = (CForwardCurveDoc*)@new(1000U);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                doc = ezv(memory);
            }
            constructed = true;
        }
        finally
        {
            // If the constructor throws, the block is handed to eul through the unwind helper so
            // it is freed before the exception moves on.
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor(eul, (void*)memory);
            }
        }
        return (CObject*)doc;
    }

    internal static CRuntimeClass* ezr()
    {
        return hwn();
    }

    internal static void fah(ForwardCurve.CurveTypeForward* curveType)
    {
        icc((ForwardCurve.CurveTypeSpec*)curveType);
    }

    internal static void faj(ForwardCurve.CurveTypeYield* curveType)
    {
        icc((ForwardCurve.CurveTypeSpec*)curveType);
    }

    internal static LaunchInfo* fan(CForwardCurveDoc* doc)
    {
        LaunchInfo* memory, created;
        LaunchInfo* result;
        // Finds the document's view through iad and keeps it only if AfxDynamicDownCast confirms
        // it is of the class fgz returns.
        CForwardCurveView* view = (CForwardCurveView*)AfxDynamicDownCast(fgz(), (CObject*)iad((QUAREVIADoc*)doc));
        if (view != null)
        {
            // With a matching view, fhu builds the launch data and fills in the text it keeps.
            // Without one, a plain LaunchInfo is built by icb with no text copied in.
            result = fhu(view);
        }
        else
        {
            memory = (LaunchInfo*)@new(284U);
            created = null;
            bool constructed = false;
            try
            {
                if (memory != null)
                {
                    created = icb(memory);
                }
                constructed = true;
            }
            finally
            {
                // If icb throws, the 284-byte block is deleted before the exception moves on. The
                // caller owns the object returned.
                if (!constructed)
                {
                    delete((void*)memory);
                }
            }
            result = created;
        }
        return result;
    }

    internal static void fao(CForwardCurveDoc* doc, LaunchInfo* i_pLaunchInfo, int i_bUpdateNow)
    {
        CForwardCurveView* view = (CForwardCurveView*)AfxDynamicDownCast(fgz(), (CObject*)iad((QUAREVIADoc*)doc));
        if (view != null)
        {
            // Launch data reaches the view only when one of the expected class exists; otherwise
            // the call does nothing.
            fhv(view, i_pLaunchInfo, i_bUpdateNow);
        }
    }

    internal static void fap(CForwardCurveDoc* doc)
    {
        CForwardCurveView* view = (CForwardCurveView*)AfxDynamicDownCast(fgz(), (CObject*)iad((QUAREVIADoc*)doc));
        if (view != null)
        {
            fkg(view);
        }
    }

    internal static void far(CForwardCurveDoc* doc, int i_bIconic)
    {
        ATL.cz* minimizedTitle, shortTitle;
        // The short title is kept 980 bytes into the document and the minimized title 984 bytes
        // in.
        shortTitle = (ATL.cz*)((int)doc + 980);
        if (!iau((ATL.ed*)shortTitle))
        {
            minimizedTitle = (ATL.cz*)((int)doc + 984);
            // The title is changed only when iau is false for both strings; otherwise the current
            // title stays.
            if (!iau((ATL.ed*)minimizedTitle))
            {
                ATL.cz* title;
                // A zero i_bIconic selects the short title and any other value selects the
                // minimized one.
                if (i_bIconic == 0)
                {
                    title = shortTitle;
                }
                else
                {
                    title = minimizedTitle;
                }
                iby((QUAREVIADoc*)doc, hzc((ATL.ed*)title));
            }
        }
    }

    internal static void fat(CForwardCurveDoc* doc, sbyte* i_szTitleShort, sbyte* i_szTitleMinimized)
    {
        ATL.cz* shortTitle, minimizedTitle;
        shortTitle = (ATL.cz*)((int)doc + 980);
        // Both strings are stored first. When iau holds for one of them, it takes the other's
        // value, so a single title given for one state serves both.
        hzb(shortTitle, i_szTitleShort);
        minimizedTitle = (ATL.cz*)((int)doc + 984);
        hzb(minimizedTitle, i_szTitleMinimized);
        if (iau((ATL.ed*)shortTitle))
        {
            hzb(shortTitle, minimizedTitle);
        }
        if (iau((ATL.ed*)minimizedTitle))
        {
            hzb(minimizedTitle, shortTitle);
        }
        // After the exchange, the title is applied only if iau is false for both. The state is
        // chosen by the int at offset 292 of the document, not by a parameter.
        if (!iau((ATL.ed*)shortTitle) && !iau((ATL.ed*)minimizedTitle))
        {
            ATL.cz* title;
            if (*(int*)((int)doc + 292) == 0)
            {
                title = shortTitle;
            }
            else
            {
                title = minimizedTitle;
            }
            iby((QUAREVIADoc*)doc, hzc((ATL.ed*)title));
        }
    }

    internal static void fau(CForwardCurveDoc* doc, QUAREVIAColorDlg* i_pDlgColor)
    {
        if (AfxDynamicDownCast(fgz(), (CObject*)iad((QUAREVIADoc*)doc)) != null)
        {
            // The view is looked up a second time for the call, since the result of the first
            // check is not kept.
            fje((CForwardCurveView*)AfxDynamicDownCast(fgz(), (CObject*)iad((QUAREVIADoc*)doc)), i_pDlgColor);
        }
    }

    internal static void fay(CForwardCurveDoc* doc)
    {
        CCurveUpdateHint* hint;
        hint = (CCurveUpdateHint*)((int)doc + 72);
        // Empties both members of the hint the document keeps at offset 72: fbz resets the
        // vector's end to its start, and fca clears the member at offset 16.
        fbz((std.rj*)((int)hint + 4));
        fca((std.ru*)((int)hint + 16));
    }

    internal static void faz(CForwardCurveDoc* doc)
    {
        CCurveUpdateHint* hint;
        hint = (CCurveUpdateHint*)((int)doc + 72);
        // The update is sent only when ezp reports that the hint holds data. An empty hint
        // produces no update.
        if (ezp(hint) == 0)
        {
            // The CDocument part starts 884 bytes before the doc pointer, so the pointer is moved
            // back before ibu is called with the hint.
            ibu((CDocument*)((int)doc - 884), 0, 0, (CObject*)hint);
        }
    }

    internal static void fbb(boost.rn* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void fbe(std.ro* pair)
    {
        // Only the value part, 4 bytes into the pair, is released, through fbd.
        fbd((ForwardCurve.ContractSpecWithContSpecs*)((int)pair + 4));
    }

    internal static void fbg(ForwardCurve.CurvePointNoContinuation* point)
    {
        ibn((ForwardCurve.CurvePointContinuationSpec*)point);
    }

    internal static void fbl(boost.rp* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void fbr(std.rq* pair)
    {
        uint count;
        boost.rp* pointer;
        // The shared pointer sits 4 bytes into the pair, so its count word is at pair plus 8.
        pointer = (boost.rp*)((int)pair + 4);
        count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static int fbv(CForwardCurveDoc* doc)
    {
        // fkf runs on the view only if one of the expected class exists. ibf is called in either
        // case and its result is returned.
        CForwardCurveView* view = (CForwardCurveView*)AfxDynamicDownCast(fgz(), (CObject*)iad((QUAREVIADoc*)doc));
        if (view != null)
        {
            fkf(view);
        }
        return ibf((QUAREVIADoc*)doc);
    }

    internal static void fbx(std.rj* vector)
    {
        fcm(vector);
    }

    internal static void fbz(std.rj* vector)
    {
        // Resets the end word to the start without freeing anything, so the buffer is kept for
        // reuse.
        hza((std._Container_base0*)vector);
        *((int*)vector + 1) = *(int*)vector;
    }

    /// <summary>
    /// Appends one 4-byte value in the same way as exb, keeping an index when _Val points into the
    /// vector's own buffer, since fcv may move the buffer.
    /// </summary>
    internal static void fcf(std.rz* vector, uint* _Val)
    {
        uint* target;
        uint last = (uint)*(int*)((int)vector + 4);
        bool inside = !((uint)_Val >= last) && !((uint)*(int*)vector > (uint)_Val);
        if (inside)
        {
            int index = (int)_Val - *(int*)vector >> 2;
            if ((int)last == *(int*)((int)vector + 8))
            {
                fcv(vector, 1U);
            }
            uint* source = (uint*)(index * 4 + *(int*)vector);
            target = (uint*)*(int*)((int)vector + 4);
            bool constructed = false;
            try
            {
                if (target != null)
                {
                    *(int*)target = *(int*)source;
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
            *(int*)((int)vector + 4) = *(int*)((int)vector + 4) + 4;
        }
        else
        {
            if ((int)last == *(int*)((int)vector + 8))
            {
                fcv(vector, 1U);
            }
            target = (uint*)*(int*)((int)vector + 4);
            bool constructed = false;
            try
            {
                if (target != null)
                {
                    *(int*)target = *(int*)_Val;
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
            *(int*)((int)vector + 4) = *(int*)((int)vector + 4) + 4;
        }
    }

    internal static void fcg(std.rz* vector)
    {
        fcw(vector);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool fch(std.rf* left, std.rf* _Right)
    {
        // Two iterators are equal when their first words, the node pointers, are equal.
        return *(int*)left == *(int*)_Right;
    }

    internal static void fci(std.sc* holder)
    {
        delete((void*)*(int*)holder);
    }

    internal static void fcj(std.sd* holder)
    {
        delete((void*)*(int*)holder);
    }

    internal static void fck(std.se* holder)
    {
        delete((void*)*(int*)holder);
    }

    internal static void fcm(std.rj* vector)
    {
        if (*(int*)vector != 0)
        {
            hza((std._Container_base0*)vector);
            delete((void*)*(int*)vector);
            *(int*)vector = 0;
            *((int*)vector + 1) = 0;
            *((int*)vector + 2) = 0;
        }
    }

    internal static void fcn(std.ru* tree, std.sl* _Rootnode)
    {
        std.sl* node = _Rootnode;
        if (*(sbyte*)((int)_Rootnode + 13) == 0)
        {
            do
            {
                // Frees the nodes in the same order as ert, but these nodes hold no value that
                // needs releasing before delete.
                fcn(tree, (std.sl*)*(int*)((int)node + 8));
                node = (std.sl*)*(int*)node;
                delete((void*)_Rootnode);
                _Rootnode = node;
            } while (*(sbyte*)((int)node + 13) == 0);
        }
    }

    internal static void fcw(std.rz* vector)
    {
        if (*(int*)vector != 0)
        {
            hza((std._Container_base0*)vector);
            delete((void*)*(int*)vector);
            *(int*)vector = 0;
            *((int*)vector + 1) = 0;
            *((int*)vector + 2) = 0;
        }
    }

    internal static std.sd* fdc(std.sd* tree, std.sk* compare, std.sn* _Al)
    {
        *(int*)tree = 0;
        *((int*)tree + 1) = 0;
        *(int*)tree = (int)fds((std.sp*)tree);
        return tree;
    }

    internal static std.se* fde(std.se* tree, std.sk* compare, std.sr* _Al)
    {
        *(int*)tree = 0;
        *((int*)tree + 1) = 0;
        *(int*)tree = (int)fdt((std.st*)tree);
        return tree;
    }

    internal static std.sw* fdg(std.sw* iterator, std.so* _Pnode, std.sq* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    internal static std.sx* fdi(std.sx* iterator, std.ss* _Pnode, std.su* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    internal static std.sz* fdj(std.sz* iterator, std.si* _Pnode, std.sy* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    internal static void fdo(std.rv* tree, std.so* _Rootnode)
    {
        std.so* node = _Rootnode;
        if (*(sbyte*)((int)_Rootnode + 13) == 0)
        {
            do
            {
                fdo(tree, (std.so*)*(int*)((int)node + 8));
                node = (std.so*)*(int*)node;
                // Before each node is freed, the shared pointer inside its value (node plus 20)
                // has its count at node plus 24 passed to euz when nonzero.
                uint count;
                boost.rp* pointer;
                std.sa* value;
                value = (std.sa*)((int)_Rootnode + 16);
                pointer = (boost.rp*)((int)value + 4);
                count = (uint)*(int*)((int)pointer + 4);
                if (count != 0)
                {
                    euz(count);
                }
                delete((void*)_Rootnode);
                _Rootnode = node;
            } while (*(sbyte*)((int)node + 13) == 0);
        }
    }

    internal static void fdp(std.rx* tree, std.ss* _Rootnode)
    {
        std.ss* node = _Rootnode;
        if (*(sbyte*)((int)_Rootnode + 13) == 0)
        {
            do
            {
                fdp(tree, (std.ss*)*(int*)((int)node + 8));
                node = (std.ss*)*(int*)node;
                std.sb* value;
                value = (std.sb*)((int)_Rootnode + 16);
                // The value inside the node starts at offset 16, and the part passed to fbd is 4
                // bytes further in.
                fbd((ForwardCurve.ContractSpecWithContSpecs*)((int)value + 4));
                delete((void*)_Rootnode);
                _Rootnode = node;
            } while (*(sbyte*)((int)node + 13) == 0);
        }
    }

    internal static std.tb* fdq(std.tb* iterator, std.sl* _Pnode, std.ta* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    /// <summary>
    /// Same pattern as evu with 20-byte elements: 214748364 × 20 = 4294967280 stays within 32 bits.
    /// A larger count, or a failed allocation, calls hyz and returns null.
    /// </summary>
    internal static std.sl* fdy(uint _Count, std.sl* unused)
    {
        void* memory = null;
        if (_Count != 0)
        {
            if (214748364U >= _Count)
            {
                memory = @new(_Count * 20);
            }
            if (memory == null)
            {
                hyz();
                return null;
            }
        }
        return (std.sl*)memory;
    }

    /// <summary>
    /// With 28-byte elements the limit is 153391689, and 153391689 × 28 = 4294967292 still fits in
    /// 32 bits.
    /// </summary>
    internal static std.so* fdz(uint _Count, std.so* unused)
    {
        void* memory = null;
        if (_Count != 0)
        {
            if (153391689U >= _Count)
            {
                memory = @new(_Count * 28);
            }
            if (memory == null)
            {
                hyz();
                return null;
            }
        }
        return (std.so*)memory;
    }

    /// <summary>
    /// With 44-byte elements the limit is 97612893, and 97612893 × 44 = 4294967292 still fits in 32
    /// bits.
    /// </summary>
    internal static std.ss* fea(uint _Count, std.ss* unused)
    {
        void* memory = null;
        if (_Count != 0)
        {
            if (97612893U >= _Count)
            {
                memory = @new(_Count * 44);
            }
            if (memory == null)
            {
                hyz();
                return null;
            }
        }
        return (std.ss*)memory;
    }

    internal static void fel(boost.dt* ppx, ContractInfoSpec* p)
    {
    }

    /// <summary>
    /// Releases a single node outside the tree walk, using the same steps fdo applies to each node:
    /// drop the shared count at node plus 24, then delete the node.
    /// </summary>
    internal static void fen(std.rv* tree, std.so* _Newnode)
    {
        uint count;
        boost.rp* pointer;
        std.sa* value;
        value = (std.sa*)((int)_Newnode + 16);
        pointer = (boost.rp*)((int)value + 4);
        count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
        delete((void*)_Newnode);
    }

    internal static void* ffb(boost.detail.tg* counter, type_info* type)
    {
        return null;
    }

    internal static void* ffc(boost.detail.tg* counter)
    {
        return null;
    }

    internal static void* ffe(boost.detail.th* counter, type_info* type)
    {
        return null;
    }

    internal static void* fff(boost.detail.th* counter)
    {
        return null;
    }

    internal static void* ffh(boost.detail.ti* counter, type_info* type)
    {
        return null;
    }

    internal static void* ffi(boost.detail.ti* counter)
    {
        return null;
    }

    internal static void* ffk(boost.detail.tj* counter, type_info* type)
    {
        return null;
    }

    internal static void* ffl(boost.detail.tj* counter)
    {
        return null;
    }

    /// <summary>
    /// The same range copy as eyw, for 32-bit unsigned values.
    /// </summary>
    internal static uint* ffw(uint* _First, uint* _Last, uint* _Dest, std.sv* category, uint* valueType, std._Scalar_ptr_iterator_tag iteratorTag)
    {
        uint byteCount;
        byteCount = (uint)(((int)_Last - (int)_First >> 2) * 4);
        return (uint*)((int)memmove((void*)_Dest, (void*)_First, byteCount) + (int)byteCount);
    }

    internal static void fgn(Microsoft.VisualC.MFC.CWinFormsView* view, CDC* dc)
    {
    }

    internal static System.Windows.Forms.Control fgo(Microsoft.VisualC.MFC.CWinFormsControlSite* owner)
    {
        System.Windows.Forms.Control control;
        Microsoft.VisualC.MFC.CWinFormsControlSite* site;
        // The control site is embedded 240 bytes into the owner.
        site = (Microsoft.VisualC.MFC.CWinFormsControlSite*)((int)owner + 240);
        // The control is read before the checks. If fmq gives null or the control is null,
        // AfxThrowInvalidArgException is called instead of returning null.
        control = fmr((es*)site).m_pControl;
        if (fmq((es*)site) == null || control == null)
        {
            AfxThrowInvalidArgException();
        }
        return control;
    }

    internal static void fgr(Microsoft.VisualC.MFC.du* window)
    {
        ijw((CWnd*)window);
    }

    internal static void fgu(VertLineChangeInfo* info)
    {
    }

    internal static CObject* fgx()
    {
        CForwardCurveView* memory;
        CForwardCurveView* view = null;
        // Builds a view in a 984-byte block, with the same cleanup if the constructor throws as
        // ezq uses for documents.
        memory = (CForwardCurveView*)@new(984U);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                view = fhg(memory);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor(eul, (void*)memory);
            }
        }
        return (CObject*)view;
    }

    internal static CRuntimeClass* fgy()
    {
        return ijr();
    }

    internal static AFX_MSGMAP* fhb(CForwardCurveView* view)
    {
        return fhc();
    }

    internal static void fhd(ATL.cz* i_strError)
    {
        // Without the global user control or a main frame the error is dropped silently. Otherwise
        // the text goes to the status bar embedded 324 bytes into the frame, with 1 as the last
        // argument.
        if (TheQUAREVIAUserCtrl != null)
        {
            CMainFrame* mainFrame;
            QUAREVIAStatusBar* statusBar;
            mainFrame = ijq(TheQUAREVIAUserCtrl, -1);
            if (mainFrame != null)
            {
                statusBar = (QUAREVIAStatusBar*)((int)mainFrame + 324);
                if (statusBar != null)
                {
                    ijp(statusBar, hzc((ATL.ed*)i_strError), 1);
                }
            }
        }
    }

    /// <summary>
    /// Copies bits 1, 2 and 4 of the state one for one and drops any other bit. A state of 7 maps
    /// to 7, 8 maps to 0, and 9 maps to 1.
    /// </summary>
    internal static ForwardCurve.ButtonsState fhf(QUAREVIA.Market.UI.Widget.CurveBase.Com.ButtonsState i_state)
    {
        int result = 0;
        int first;
        if (((int)i_state & 1) == 0)
        {
            first = result;
        }
        else
        {
            first = 1;
        }
        result = first;
        if (((int)i_state & 2) != 0)
        {
            result = result | 2;
        }
        if (((int)i_state & 4) != 0)
        {
            result = result | 4;
        }
        return (ForwardCurve.ButtonsState)result;
    }

    internal static void fhi(ForwardCurve.ForwardCurveViewPreferences* preferences)
    {
        ijj((tp.ViewTradingPreferences*)preferences);
    }

    internal static void fhn(boost.fv* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void fhq(boost.ue* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static ForwardCurve.ForwardCurveViewPreferences* fht(ForwardCurve.ForwardCurveViewPreferences* preferences, ForwardCurve.ForwardCurveViewPreferences* source)
    {
        // Copies the shared preference base through iij and returns the destination.
        iij((tp.ViewTradingPreferences*)preferences, (tp.ViewTradingPreferences*)source);
        return preferences;
    }

    internal static LaunchInfo* fhu(CForwardCurveView* view)
    {
        LaunchInfo* info = null, memory;
        memory = (LaunchInfo*)@new(284U);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                info = icb(memory);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)memory);
            }
        }
        // Copies the string kept 944 bytes into the view into the launch data's string at offset
        // 12.
        hzb((ATL.cz*)((int)info + 12), (ATL.cz*)((int)view + 944));
        return info;
    }

    internal static void fhv(CForwardCurveView* view, LaunchInfo* i_pLaunchInfo, int i_bUpdateNow)
    {
    }

    internal static void fhz(boost.pd* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

    internal static void fik(CurveLineInfo* info)
    {
    }

    internal static void fil(std.ug* pair)
    {
    }

    /// <summary>
    /// Indices 0, 1 and 2 each read a different preference entry of the view's trading preferences,
    /// which begin 320 bytes into the view. Any other index returns 16777215 and skips the
    /// preferences.
    /// </summary>
    internal static uint fiu(CForwardCurveView* view, uint i_iQuickCurveIndex)
    {
        switch ((int)i_iQuickCurveIndex)
        {
        case 0:
            return (uint)igx((tp.TradingPreferences*)((int)view + 320), 18004);
        case 1:
            return (uint)igx((tp.TradingPreferences*)((int)view + 320), 18007);
        case 2:
            return (uint)igx((tp.TradingPreferences*)((int)view + 320), 18010);
        default:
            break;
        }
        return 16777215U;
    }

    internal static void fja(CurveColorEntrySpec* entry)
    {
        hzg((ATL.cz*)entry);
    }

    internal static void fjb(std.uh* pair)
    {
        CurveColorEntrySpec* entry;
        // The colour entry sits 4 bytes into the pair, and only that string is released.
        entry = (CurveColorEntrySpec*)((int)pair + 4);
        hzg((ATL.cz*)entry);
    }

    internal static int fjd(CForwardCurveView* view)
    {
        // Reads a single byte, so the result always lies between 0 and 255.
        return *(byte*)((int)view + 916);
    }

    internal static void fjk(ui* pointer)
    {
        uint count = (uint)*(int*)((int)pointer + 4);
        if (count != 0)
        {
            euz(count);
        }
    }

}
