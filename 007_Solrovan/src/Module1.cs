using System;
using System.ServiceModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NetHelpers;
using Solrovan;
using System.Runtime.InteropServices.ComTypes;

internal partial class Module1
{
    /// <summary>
    /// Copies other into self field by field and returns self, so it can be chained like an
    /// assignment. The 32-bit words at offsets 0–12, 24–56 and 64 are copied directly. The
    /// WideString members at 16, 20, 60 and 100 go through Module1.the, the AnsiString members at
    /// 104 and 108 go through Module1.thy, and the BLK_REPEAT_INFO at 68 goes through Module1.lma.
    /// Adding or retyping a field means adding the matching copy step here.
    /// </summary>
    internal static unsafe P_BLOCK_CREATE_INFO* lmh(P_BLOCK_CREATE_INFO *self, P_BLOCK_CREATE_INFO *other)
    {
        *(int*)((byte*)(void*)self) = (int)(*(int*)((byte*)(void*)other));
        *(int*)((byte*)(void*)self + 4) = (int)(*(int*)((byte*)(void*)other + 4));
        *(int*)((byte*)(void*)self + 8) = (int)(*(int*)((byte*)(void*)other + 8));
        *(int*)((byte*)(void*)self + 12) = (int)(*(int*)((byte*)(void*)other + 12));
        // String members are not copied as raw words; each is handed to Module1.the, paired with
        // the same offset in other. A raw int copy here would bypass that helper.
        Module1.the((WideString*)((byte*)(void*)self + 16), (WideString*)((byte*)(void*)other + 16));
        Module1.the((WideString*)((byte*)(void*)self + 20), (WideString*)((byte*)(void*)other + 20));
        *(int*)((byte*)(void*)self + 24) = (int)(*(int*)((byte*)(void*)other + 24));
        *(int*)((byte*)(void*)self + 28) = (int)(*(int*)((byte*)(void*)other + 28));
        *(int*)((byte*)(void*)self + 32) = (int)(*(int*)((byte*)(void*)other + 32));
        *(int*)((byte*)(void*)self + 36) = (int)(*(int*)((byte*)(void*)other + 36));
        *(int*)((byte*)(void*)self + 40) = (int)(*(int*)((byte*)(void*)other + 40));
        *(int*)((byte*)(void*)self + 44) = (int)(*(int*)((byte*)(void*)other + 44));
        *(int*)((byte*)(void*)self + 48) = (int)(*(int*)((byte*)(void*)other + 48));
        *(int*)((byte*)(void*)self + 52) = (int)(*(int*)((byte*)(void*)other + 52));
        *(int*)((byte*)(void*)self + 56) = (int)(*(int*)((byte*)(void*)other + 56));
        Module1.the((WideString*)((byte*)(void*)self + 60), (WideString*)((byte*)(void*)other + 60));
        *(int*)((byte*)(void*)self + 64) = (int)(*(int*)((byte*)(void*)other + 64));
        // The BLK_REPEAT_INFO starts at 68 and fills the span up to the WideString at 100, so it
        // is copied as one unit by Module1.lma rather than word by word.
        Module1.lma((BLK_REPEAT_INFO*)((byte*)(void*)self + 68), (BLK_REPEAT_INFO*)((byte*)(void*)other + 68));
        Module1.the((WideString*)((byte*)(void*)self + 100), (WideString*)((byte*)(void*)other + 100));
        // The two AnsiString members at 104 and 108 use Module1.thy, the AnsiString counterpart of
        // the WideString path above.
        Module1.thy((AnsiString*)((byte*)(void*)self + 104), (AnsiString*)((byte*)(void*)other + 104));
        Module1.thy((AnsiString*)((byte*)(void*)self + 108), (AnsiString*)((byte*)(void*)other + 108));
        P_BLOCK_CREATE_INFO* result = self;
        return result;
    }

    /// <summary>
    /// Assigns other to self in two steps. The leading STR_KEY part is copied by Module1.tng, then
    /// the one int at offset 16 is copied directly. Returns self.
    /// </summary>
    internal static unsafe IMPORT_ERROR_ELEM* lmk(IMPORT_ERROR_ELEM *self, IMPORT_ERROR_ELEM *other)
    {
        Module1.tng((STR_KEY*)self, (STR_KEY*)other);
        *(int*)((byte*)(void*)self + 16) = (int)(*(int*)((byte*)(void*)other + 16));
        IMPORT_ERROR_ELEM* result = self;
        return result;
    }

    /// <summary>
    /// Teardown with an optional free. It always runs Module1.lmj on the element, and releases the
    /// storage through Module1.delete only when bit 0 of flags is set. The same address is returned
    /// in both cases.
    /// </summary>
    internal static unsafe void* lml(IMPORT_ERROR_ELEM *self, uint flags)
    {
        Module1.lmj(self);
        // Only bit 0 is tested. For example, flags 1 or 3 give 1 and free the memory; flags 0 or 2
        // give 0, so the object is torn down but its storage is kept.
        if ((int)(flags & 1U) != 0)
        {
            Module1.delete((void*)self);
        }
        void* result = (void*)self;
        return result;
    }

    /// <summary>
    /// The IMPORT_ERROR_ARRAY is handled through its STR_KEY_ARRAY layout; all the work is done by
    /// Module1.tnj.
    /// </summary>
    internal static unsafe void lmo(IMPORT_ERROR_ARRAY *self)
    {
        Module1.tnj((STR_KEY_ARRAY*)self);
    }

    /// <summary>
    /// Same teardown pattern as lml: lmo runs first, and Module1.delete follows only when flags has
    /// bit 0 set.
    /// </summary>
    internal static unsafe void* lmp(IMPORT_ERROR_ARRAY *self, uint flags)
    {
        Module1.lmo(self);
        if ((int)(flags & 1U) != 0)
        {
            Module1.delete((void*)self);
        }
        void* result = (void*)self;
        return result;
    }

    /// <summary>
    /// The BOOK_ELEM is treated as its leading STR_KEY and passed to Module1.tmx.
    /// </summary>
    internal static unsafe void lms(BOOK_ELEM *self)
    {
        Module1.tmx((STR_KEY*)self);
    }

    /// <summary>
    /// Mirrors lmk for BOOK_ELEM: Module1.tng copies the STR_KEY part, then the int at offset 16 is
    /// copied by value. Returns self.
    /// </summary>
    internal static unsafe BOOK_ELEM* lmt(BOOK_ELEM *self, BOOK_ELEM *other)
    {
        Module1.tng((STR_KEY*)self, (STR_KEY*)other);
        *(int*)((byte*)(void*)self + 16) = (int)(*(int*)((byte*)(void*)other + 16));
        BOOK_ELEM* result = self;
        return result;
    }

    /// <summary>
    /// Runs lms on the element, then frees it with Module1.delete only when bit 0 of flags is 1.
    /// </summary>
    internal static unsafe void* lmu(BOOK_ELEM *self, uint flags)
    {
        Module1.lms(self);
        if ((int)(flags & 1U) != 0)
        {
            Module1.delete((void*)self);
        }
        void* result = (void*)self;
        return result;
    }

    /// <summary>
    /// Zeroes the six ints at offsets 0 through 20. The word at offset 24 is left untouched.
    /// </summary>
    internal static unsafe void lmw(REC_CROSSFADE_INFO *self)
    {
        *(int*)((byte*)(void*)self + 12) = (int)0;
        *(int*)((byte*)(void*)self + 16) = (int)0;
        *(int*)((byte*)(void*)self + 20) = (int)0;
        *(int*)((byte*)(void*)self) = (int)0;
        *(int*)((byte*)(void*)self + 4) = (int)0;
        *(int*)((byte*)(void*)self + 8) = (int)0;
    }

    /// <summary>
    /// Stores check_blk_delete at offset 24 before calling lmw. This order is safe because lmw
    /// clears only offsets 0–20, so the stored value survives the reset.
    /// </summary>
    internal static unsafe REC_CROSSFADE_INFO* lmx(REC_CROSSFADE_INFO *self, int check_blk_delete)
    {
        *(int*)((byte*)(void*)self + 24) = (int)check_blk_delete;
        Module1.lmw(self);
        return self;
    }

    /// <summary>
    /// Reads the first 32-bit word of the PBLOCK_PTR and returns it as a P_BLOCK pointer. The
    /// layout therefore assumes 4-byte addresses.
    /// </summary>
    internal static unsafe P_BLOCK* lmz(PBLOCK_PTR *self)
    {
        P_BLOCK* result;
        result = (P_BLOCK*)(*(int*)((byte*)(void*)self));
        return result;
    }

    /// <summary>
    /// Same read as lmz: returns the first word of the PBLOCK_PTR reinterpreted as a P_BLOCK
    /// pointer.
    /// </summary>
    internal static unsafe P_BLOCK* lna(PBLOCK_PTR *self)
    {
        P_BLOCK* result;
        result = (P_BLOCK*)(*(int*)((byte*)(void*)self));
        return result;
    }

    /// <summary>
    /// Assigns other to self. The leading KEY_ELEM part goes through Module1.tnh, the int at 4 and
    /// the int at 12 are copied by value, and the AnsiString at 8 goes through Module1.thy. Returns
    /// self.
    /// </summary>
    internal static unsafe P_BLOCK_CMD* lnd(P_BLOCK_CMD *self, P_BLOCK_CMD *other)
    {
        Module1.tnh((KEY_ELEM*)self, (KEY_ELEM*)other);
        *(int*)((byte*)(void*)self + 4) = (int)(*(int*)((byte*)(void*)other + 4));
        Module1.thy((AnsiString*)((byte*)(void*)self + 8), (AnsiString*)((byte*)(void*)other + 8));
        *(int*)((byte*)(void*)self + 12) = (int)(*(int*)((byte*)(void*)other + 12));
        P_BLOCK_CMD* result = self;
        return result;
    }

    /// <summary>
    /// Passes self to Module1.uuh with a second argument of 0.
    /// </summary>
    internal static unsafe void lne(P_BLOCK_CMD *self)
    {
        Module1.uuh(self, 0);
    }

    /// <summary>
    /// Teardown for P_BLOCK_CMD. It calls Module1.tph, then frees the object with Module1.delete
    /// only when bit 0 of flags is set. Returns self either way.
    /// </summary>
    internal static unsafe void* lnf(P_BLOCK_CMD *self, uint flags)
    {
        Module1.tph(self);
        if ((int)(flags & 1U) != 0)
        {
            Module1.delete((void*)self);
        }
        void* result = (void*)self;
        return result;
    }

    /// <summary>
    /// Forwards to Module1.lyt with a second argument of 1.
    /// </summary>
    internal static unsafe void lnh(PendingQueue *self)
    {
        Module1.lyt(self, 1);
    }

    /// <summary>
    /// Reads the UStr at offset 488 in wide form through Module1.kym. The same field also backs
    /// lnm, lnl and lnn.
    /// </summary>
    internal static unsafe WideString* lnk(P_BLOCK *self)
    {
        WideString* result;
        result = Module1.kym((UStr*)((byte*)(void*)self + 488));
        return result;
    }

    /// <summary>
    /// Writes a wide name into the UStr at offset 488 via Module1.kfr. lnk reads that field back in
    /// wide form, and lnm reads it in ANSI form.
    /// </summary>
    internal static unsafe void lnl(P_BLOCK *self, WideString *name_w)
    {
        Module1.kfr((UStr*)((byte*)(void*)self + 488), name_w);
    }

    /// <summary>
    /// Reads the same UStr at offset 488 as lnk, but in ANSI form, through Module1.kyl.
    /// </summary>
    internal static unsafe AnsiString* lnm(P_BLOCK *self)
    {
        AnsiString* result;
        result = Module1.kyl((UStr*)((byte*)(void*)self + 488));
        return result;
    }

    /// <summary>
    /// Writes an ANSI name into the shared UStr at 488 through the AnsiString overload of
    /// Module1.kfr. This replaces what lnl stored, since both write the same field.
    /// </summary>
    internal static unsafe void lnn(P_BLOCK *self, AnsiString *name_a)
    {
        Module1.kfr((UStr*)((byte*)(void*)self + 488), name_a);
    }

    /// <summary>
    /// Returns the sum of the ints at offsets 504 and 524. For example, 10 and 3 give 13. The
    /// addition is unchecked int arithmetic.
    /// </summary>
    internal static unsafe int lno(P_BLOCK *self)
    {
        int result;
        result = *((int*)((byte*)(void*)self + 504)) + *((int*)((byte*)(void*)self + 524));
        return result;
    }

    /// <summary>
    /// ORs 2 into the flag word at offset 308 and leaves the other bits as they are. lns reads this
    /// bit back.
    /// </summary>
    internal static unsafe void lnq(P_BLOCK *self)
    {
        *(int*)((byte*)(void*)self + 308) = *(int*)((byte*)(void*)self + 308) | 2;
    }

    /// <summary>
    /// ANDing with 0 makes the whole word at offset 308 zero. Every bit there is cleared, including
    /// the 2 that lnq sets.
    /// </summary>
    internal static unsafe void lnr(P_BLOCK *self)
    {
        *(int*)((byte*)(void*)self + 308) = *(int*)((byte*)(void*)self + 308) & 0;
    }

    /// <summary>
    /// Returns 1 when bit 2 of the word at offset 308 is set and 0 otherwise. For example, a word
    /// of 6 gives 1 and a word of 4 gives 0.
    /// </summary>
    internal static unsafe int lns(P_BLOCK *self)
    {
        int result;
        int flag;
        if ((*(int*)((byte*)(void*)self + 308) & 2) != 0)
        {
            flag = 1;
        }
        else
        {
            flag = 0;
        }
        result = flag;
        return result;
    }

    /// <summary>
    /// Calls Module1.tod and then Module1.toe on the same block, in that order.
    /// </summary>
    internal static unsafe void lnt(P_BLOCK *self)
    {
        Module1.tod(self);
        Module1.toe(self);
    }

    /// <summary>
    /// Hands the ElemListHead embedded at offset 160 of the block to Module1.mba.
    /// </summary>
    internal static unsafe void lnu(P_BLOCK *self)
    {
        Module1.mba((ElemListHead*)((byte*)(void*)self + 160));
    }

    /// <summary>
    /// Calls Module1.tof with a fixed fourth argument of 1. lnw is the same call with 0, so the
    /// pair differ only in that argument.
    /// </summary>
    internal static unsafe int lnv(P_BLOCK *self, uint elem_id, uint mask, P_FILE_EDIT_INFO *be_info)
    {
        int result;
        result = Module1.tof(self, elem_id, mask, 1, be_info);
        return result;
    }

    /// <summary>
    /// Same call as lnv, but with 0 as the fourth argument to Module1.tof.
    /// </summary>
    internal static unsafe int lnw(P_BLOCK *self, uint elem_id, uint mask, P_FILE_EDIT_INFO *be_info)
    {
        int result;
        result = Module1.tof(self, elem_id, mask, 0, be_info);
        return result;
    }

    /// <summary>
    /// Calls Module1.tog with 1 as its third argument. lny passes 0 instead.
    /// </summary>
    internal static unsafe int lnx(P_BLOCK *self, uint mask, P_FILE_EDIT_INFO *be_info)
    {
        int result;
        result = Module1.tog(self, mask, 1, be_info);
        return result;
    }

    /// <summary>
    /// Same as lnx, but passes 0 as the third argument to Module1.tog.
    /// </summary>
    internal static unsafe int lny(P_BLOCK *self, uint mask, P_FILE_EDIT_INFO *be_info)
    {
        int result;
        result = Module1.tog(self, mask, 0, be_info);
        return result;
    }

    /// <summary>
    /// Tests bit 0x8000 (32768) of the word at offset 500. loa sets and clears this bit.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool lnz(P_BLOCK *self)
    {
        int flag;
        // For example, a word of 0x8001 gives 0x8000 after the mask, so the result is true; 0x0001
        // gives 0, so it is false.
        flag = ((*(int*)((byte*)(void*)self + 500) & 32768) != 0) ? 1 : 0;
        return (byte)flag != 0;
    }

    /// <summary>
    /// Sets or clears bit 0x8000 of the word at offset 500 without touching any other bit. The mask
    /// -32769 equals ~0x8000, so for example 0x8005 becomes 0x0005.
    /// </summary>
    internal static unsafe void loa(P_BLOCK *self, [MarshalAs(UnmanagedType.U1)] bool on)
    {
        if (on)
        {
            *(int*)((byte*)(void*)self + 500) = *(int*)((byte*)(void*)self + 500) | 32768;
        }
        else
        {
            *(int*)((byte*)(void*)self + 500) = *(int*)((byte*)(void*)self + 500) & -32769;
        }
    }

    /// <summary>
    /// True when bit 0 of the word at offset 500 is set. This is the same word lnz and loa use.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool lob(P_BLOCK *self)
    {
        int flag;
        flag = ((*(int*)((byte*)(void*)self + 500) & 1) != 0) ? 1 : 0;
        return (byte)flag != 0;
    }

    /// <summary>
    /// True when bit value 4 of the word at offset 500 is set. For example, 0x8004 gives true and
    /// 0x8003 gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool loc(P_BLOCK *self)
    {
        int flag;
        flag = ((*(int*)((byte*)(void*)self + 500) & 4) != 0) ? 1 : 0;
        return (byte)flag != 0;
    }

    /// <summary>
    /// The ElemListHead's list body is a CList2Base at offset 4; Module1.tmn is applied to it.
    /// </summary>
    internal static unsafe void loe(ElemListHead *self)
    {
        Module1.tmn((CList2Base*)((byte*)(void*)self + 4));
    }

    /// <summary>
    /// The BlockLink is treated as a CList2ElBs and passed to Module1.tmj.
    /// </summary>
    internal static unsafe void loh(BlockLink *self)
    {
        Module1.tmj((CList2ElBs*)(void*)self);
    }

    /// <summary>
    /// Assignment for BlockLink: the work is done by Module1.tmz on the CList2ElBs view of both
    /// operands. Returns self.
    /// </summary>
    internal static unsafe BlockLink* loi(BlockLink *self, BlockLink *other)
    {
        Module1.tmz((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)other);
        BlockLink* result = self;
        return result;
    }

    /// <summary>
    /// Runs loh, then calls Module1.delete only if bit 0 of flags is set. Returns the original
    /// address.
    /// </summary>
    internal static unsafe void* loj(BlockLink *self, uint flags)
    {
        Module1.loh(self);
        if ((int)(flags & 1U) != 0)
        {
            Module1.delete((void*)self);
        }
        void* result = (void*)self;
        return result;
    }

    /// <summary>
    /// Like loe, this applies Module1.tmn to the CList2Base found at offset 4 of the head.
    /// </summary>
    internal static unsafe void lom(BlockListHead *self)
    {
        Module1.tmn((CList2Base*)((byte*)(void*)self + 4));
    }

    /// <summary>
    /// True only when the byte at offset 12 is nonzero and the block pointer at offset 4, which lop
    /// returns, is also nonzero. Either being zero gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool loo(P_BLOCK_SESSION *self)
    {
        int result;
        result = ((*(byte*)((byte*)(void*)self + 12)) == 0 || *(int*)((byte*)(void*)self + 4) == 0) ? 0 : 1;
        return ((byte)result) != 0;
    }

    /// <summary>
    /// Returns the 32-bit word at offset 4 as a P_BLOCK pointer. loo checks that this word is
    /// nonzero.
    /// </summary>
    internal static unsafe P_BLOCK* lop(P_BLOCK_SESSION *self)
    {
        P_BLOCK* result;
        result = (P_BLOCK*)(*((int*)((byte*)(void*)self + 4)));
        return result;
    }

    /// <summary>
    /// Copies the ints at 4 and 8 and the bytes at 12 and 13 from other. Offsets 0–3 of self are
    /// not written. Returns self.
    /// </summary>
    internal static unsafe P_BLOCK_SESSION* lor(P_BLOCK_SESSION *self, P_BLOCK_SESSION *other)
    {
        *(int*)((byte*)(void*)self + 4) = (int)(*(int*)((byte*)(void*)other + 4));
        *(int*)((byte*)(void*)self + 8) = (int)(*(int*)((byte*)(void*)other + 8));
        *(byte*)((byte*)(void*)self + 12) = (byte)(*(byte*)((byte*)(void*)other + 12));
        *(byte*)((byte*)(void*)self + 13) = (byte)(*(byte*)((byte*)(void*)other + 13));
        P_BLOCK_SESSION* result = self;
        return result;
    }

    /// <summary>
    /// Passes self to Module1.loq with PSESSION_TYPE value 0.
    /// </summary>
    internal static unsafe void los(P_BLOCK_SESSION *self)
    {
        Module1.loq(self, (PSESSION_TYPE)0);
    }

    /// <summary>
    /// Runs Module1.tot on the session, then frees it with Module1.delete only when bit 0 of flags
    /// is set.
    /// </summary>
    internal static unsafe void* lot(P_BLOCK_SESSION *self, uint flags)
    {
        Module1.tot(self);
        if ((int)(flags & 1U) != 0)
        {
            Module1.delete((void*)self);
        }
        void* result = (void*)self;
        return result;
    }

    /// <summary>
    /// Assignment copies only the int at offset 4; offsets 0–3 keep self's value.
    /// </summary>
    internal static unsafe P_BLOCK_LOG* low(P_BLOCK_LOG *self, P_BLOCK_LOG *other)
    {
        *(int*)((byte*)(void*)self + 4) = (int)(*(int*)((byte*)(void*)other + 4));
        P_BLOCK_LOG* result = self;
        return result;
    }

    /// <summary>
    /// Calls Module1.toh, then calls Module1.delete only when flags has bit 0 set. Returns self.
    /// </summary>
    internal static unsafe void* lox(P_BLOCK_LOG *self, uint flags)
    {
        Module1.toh(self);
        if ((int)(flags & 1U) != 0)
        {
            Module1.delete((void*)self);
        }
        void* result = (void*)self;
        return result;
    }

    /// <summary>
    /// Converts the native parameters to the managed ActionWithArgument through ValueToObject and
    /// returns its IsEnabled property.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool lpe(ExtenderActionParameters *self)
    {
        bool result = ValueToObject<D3API.Common.BlockHandler.ActionWithArgument>((Value*)(void*)self).IsEnabled;
        return result;
    }

    /// <summary>
    /// True when Module1.kty reports a value greater than zero for the extension point returned by
    /// Module1.lpi; zero or negative gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool lpj()
    {
        bool result;
        CExtensionPointObj* extensionPoint = Module1.lpi();
        int flag;
        if (Module1.kty(extensionPoint) > 0)
        {
            flag = 1;
        }
        else
        {
            flag = 0;
        }
        result = (byte)flag != 0;
        return result;
    }

    /// <summary>
    /// Converts the native parameters to the managed ActionWithArgument through ValueToObject.
    /// SaveExtenders uses it for each list entry.
    /// </summary>
    internal static unsafe D3API.Common.BlockHandler.ActionWithArgument ToManagedAction(ExtenderActionParameters *action)
    {
        D3API.Common.BlockHandler.ActionWithArgument result = ValueToObject<D3API.Common.BlockHandler.ActionWithArgument>((Value*)(void*)action);
        return result;
    }

    /// <summary>
    /// Writes the action list into container. It first writes the count under "ExtensionsCount",
    /// then creates one child node per action, in list order, and lets that action save itself into
    /// the node.
    /// </summary>
    internal unsafe static void SaveExtenders(IValueContainer container, ExtensionActionList* actions, [MarshalAs(UnmanagedType.U1)] bool long_int_index)
    {
        IValueContainer valueContainer = null;
        // The count from mcm is unsigned and is stored as an int. For an empty list this writes 0,
        // and the loop below creates no nodes.
        container.SetValue("ExtensionsCount", (int)mcm(actions));
        uint index = 0U;
        // mcm is called again on every pass, so the loop bound is read afresh each time rather
        // than fixed at the start.
        while (index < mcm(actions))
        {
            // Node names depend on long_int_index. For index 7 it gives "ExtensionData_0007" when
            // true and "ExtensionData_7" when false. Indexes above 9999 simply print more digits.
            valueContainer = container.CreateNode(string.Format(long_int_index ? "ExtensionData_{0:0000}" : "ExtensionData_{0}", index), null);
            ToManagedAction(mcn(actions, index)).Save(valueContainer);
            index += 1U;
        }
    }

    /// <summary>
    /// Forwards to Module1.mdj with true and 0.
    /// </summary>
    internal unsafe static void lpo(WorkQueue *self)
    {
        Module1.mdj(self, true, 0U);
    }

    /// <summary>
    /// Stores _Ptr as a 32-bit int in the first word and returns self. Unlike lps, it does not look
    /// at or release whatever pointer was stored there before.
    /// </summary>
    internal unsafe static ExtensionPointPtr* lpp(ExtensionPointPtr *self, CExtensionPointObj *_Ptr)
    {
        int address = (int)_Ptr;
        *(int*)((byte*)(void*)self) = address;
        ExtensionPointPtr* result = self;
        return result;
    }

    /// <summary>
    /// If the stored pointer is non-null, it is passed to Module1.mcr with 1. A null stored pointer
    /// skips the call. The stored word itself is not changed.
    /// </summary>
    internal unsafe static void lpq(ExtensionPointPtr *self)
    {
        CExtensionPointObj* current = (CExtensionPointObj*)(*(int*)((byte*)(void*)self));
        void* ptr;
        if (current != null)
        {
            ptr = (void*)Module1.mcr(current, 1U);
        }
        else
        {
            ptr = null;
        }
    }

    /// <summary>
    /// Returns the stored pointer as it is, with no ownership change.
    /// </summary>
    internal unsafe static CExtensionPointObj* lpr(ExtensionPointPtr *self)
    {
        CExtensionPointObj* result = (CExtensionPointObj*)(*(int*)((byte*)(void*)self));
        return result;
    }

    /// <summary>
    /// Replaces the stored pointer. When the new pointer differs from the current one, the current
    /// one is first passed to Module1.mcr with 1, unless it is null. The new address is then
    /// written.
    /// </summary>
    internal unsafe static void lps(ExtensionPointPtr *self, CExtensionPointObj *_Ptr)
    {
        // Because of this check, storing the pointer that is already held does not pass it to mcr.
        // For example, lps(p, x) when x is already stored only rewrites the same word.
        if ((int)_Ptr != *(int*)((byte*)(void*)self))
        {
            CExtensionPointObj* current = (CExtensionPointObj*)(*(int*)((byte*)(void*)self));
            void* ptr;
            if (current != null)
            {
                ptr = (void*)Module1.mcr(current, 1U);
            }
            else
            {
                ptr = null;
            }
        }
        int address = (int)_Ptr;
        *(int*)((byte*)(void*)self) = address;
    }

    /// <summary>
    /// The element count is the int at offset 8 of the vector.
    /// </summary>
    internal unsafe static int lpw(KeyElementVector *self)
    {
        int result = *((int*)((byte*)(void*)self + 8));
        return result;
    }

    /// <summary>
    /// Appends what through Module1.mdq with position -1, then returns the count at offset 8 minus
    /// one, read after that call. For example, a count of 5 after the call returns 4.
    /// </summary>
    internal unsafe static int lpx(KeyElementVector *self, T_KEY_ELEM *what)
    {
        Module1.mdq(self, -1, what);
        int result = *(int*)((byte*)(void*)self + 8) - 1;
        return result;
    }

    /// <summary>
    /// Index access is delegated to Module1.mdr. The returned pointer refers to the slot, not a
    /// copy.
    /// </summary>
    internal unsafe static T_KEY_ELEM** lpy(KeyElementVector *self, int ind)
    {
        T_KEY_ELEM** result;
        result = Module1.mdr(self, ind);
        return result;
    }

    /// <summary>
    /// Returns the int at offset 8 of the vector.
    /// </summary>
    internal unsafe static int lqb(UintVector *self)
    {
        int result = *((int*)((byte*)(void*)self + 8));
        return result;
    }

    /// <summary>
    /// Same pattern as lpx: Module1.mdv is called with -1, and the result is the post-call count at
    /// offset 8 minus one.
    /// </summary>
    internal unsafe static int lqc(UintVector *self, uint what)
    {
        Module1.mdv(self, -1, what);
        int result = *(int*)((byte*)(void*)self + 8) - 1;
        return result;
    }

    /// <summary>
    /// Sets the count at offset 8 to zero first, and only then calls Module1.mdt.
    /// </summary>
    internal unsafe static void lqd(UintVector *self)
    {
        *(int*)((byte*)(void*)self + 8) = (int)0;
        Module1.mdt(self);
    }

    /// <summary>
    /// Returns a pointer to the uint at index ind, obtained from Module1.mdw.
    /// </summary>
    internal unsafe static uint* lqe(UintVector *self, int ind)
    {
        uint* result;
        result = Module1.mdw(self, ind);
        return result;
    }

    /// <summary>
    /// Assignment for BlockSequence. It first runs Module1.mdx on self, then Module1.mnk with self
    /// and _Other, and returns self.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal unsafe static BlockSequence* lqf(BlockSequence *self, BlockSequence *_Other)
    {
        Module1.mdx((std.afb*)(void*)self);
        Module1.mnk((std.afb*)(void*)self, (std.afb*)(void*)_Other);
        BlockSequence* result = self;
        return result;
    }

    /// <summary>
    /// Same two-step assignment as lqf: Module1.mea runs on self before Module1.mnl takes both
    /// operands.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal unsafe static FlagSequence* lqg(FlagSequence *self, FlagSequence *_Other)
    {
        Module1.mea((std.aff*)(void*)self);
        Module1.mnl((std.aff*)(void*)self, (std.aff*)(void*)_Other);
        FlagSequence* result = self;
        return result;
    }

    /// <summary>
    /// Applies Module1.meb to the FlagSequence through its std.aff layout.
    /// </summary>
    internal unsafe static void lqh(FlagSequence *self)
    {
        Module1.meb((std.aff*)(void*)self);
    }

    /// <summary>
    /// Assignment for GroupSequence: Module1.mec runs on self, then Module1.mnm runs with both
    /// operands. Returns self.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal unsafe static GroupSequence* lqi(GroupSequence *self, GroupSequence *_Other)
    {
        Module1.mec((std.afg*)(void*)self);
        Module1.mnm((std.afg*)(void*)self, (std.afg*)(void*)_Other);
        GroupSequence* result = self;
        return result;
    }

    /// <summary>
    /// Applies Module1.med to the GroupSequence through its std.afg layout.
    /// </summary>
    internal unsafe static void lqj(GroupSequence *self)
    {
        Module1.med((std.afg*)(void*)self);
    }

    /// <summary>
    /// The GainList wrappers from here on treat the list as a CList2ElBs, call the matching Module1
    /// list routine, and cast the returned node to GAIN_ELEM. The elements must therefore share
    /// that node layout.
    /// </summary>
    internal unsafe static GAIN_ELEM* lqk(GainList *self)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tns((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static GAIN_ELEM* lql(GainList *self)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tnt((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static GAIN_ELEM* lqm(GainList *self)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tmk((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static GAIN_ELEM* lqn(GainList *self)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tml((CList2ElBs*)(void*)self);
        return result;
    }

    /// <summary>
    /// These overloads add an argument c and call the two-argument forms of tmk and tml. Without c,
    /// the one-argument forms are used.
    /// </summary>
    internal unsafe static GAIN_ELEM* lqm(GainList *self, uint c)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tmk((CList2ElBs*)(void*)self, c);
        return result;
    }

    internal unsafe static GAIN_ELEM* lqn(GainList *self, uint c)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tml((CList2ElBs*)(void*)self, c);
        return result;
    }

    /// <summary>
    /// Passes p through as a CList2ElBs to Module1.tnu, and returns the result typed as GAIN_ELEM.
    /// </summary>
    internal unsafe static GAIN_ELEM* lqo(GainList *self, GAIN_ELEM *p)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tnu((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)p);
        return result;
    }

    /// <summary>
    /// lqp and lqq hand e to Module1.tnv and Module1.tnw respectively, with the same casts.
    /// </summary>
    internal unsafe static GAIN_ELEM* lqp(GainList *self, GAIN_ELEM *e)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tnv((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)e);
        return result;
    }

    internal unsafe static GAIN_ELEM* lqq(GainList *self, GAIN_ELEM *e)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tnw((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)e);
        return result;
    }

    /// <summary>
    /// lqr, lqs and lqt take no element and wrap Module1.tnz, tnx and tny in turn.
    /// </summary>
    internal unsafe static GAIN_ELEM* lqr(GainList *self)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tnz((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static GAIN_ELEM* lqs(GainList *self)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tnx((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static GAIN_ELEM* lqt(GainList *self)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tny((CList2ElBs*)(void*)self);
        return result;
    }

    /// <summary>
    /// Passes h to Module1.toa and returns the result as GAIN_ELEM.
    /// </summary>
    internal unsafe static GAIN_ELEM* lqu(GainList *self, GAIN_ELEM *h)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.toa((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)h);
        return result;
    }

    /// <summary>
    /// GainBaseList keeps its list in a CList2Base at offset 4. Every wrapper below offsets self by
    /// 4 before calling the tp* or tm* routines, and casts returned nodes to GAIN_ELEM.
    /// </summary>
    internal unsafe static GAIN_ELEM* lqv(GainBaseList *self)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tpj((CList2Base*)((byte*)(void*)self + 4));
        return result;
    }

    internal unsafe static GAIN_ELEM* lqw(GainBaseList *self)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tmo((CList2Base*)((byte*)(void*)self + 4));
        return result;
    }

    internal unsafe static GAIN_ELEM* lqx(GainBaseList *self)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tmp((CList2Base*)((byte*)(void*)self + 4));
        return result;
    }

    internal unsafe static GAIN_ELEM* lqy(GainBaseList *self, uint c)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tpk((CList2Base*)((byte*)(void*)self + 4), c);
        return result;
    }

    internal unsafe static GAIN_ELEM* lqz(GainBaseList *self, uint c)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tpl((CList2Base*)((byte*)(void*)self + 4), c);
        return result;
    }

    /// <summary>
    /// Forwards the position node where and the node what to Module1.tpm.
    /// </summary>
    internal unsafe static GAIN_ELEM* lrb(GainBaseList *self, GAIN_ELEM *where, GAIN_ELEM *what)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tpm((CList2Base*)((byte*)(void*)self + 4), (CList2ElBs*)(void*)where, (CList2ElBs*)(void*)what);
        return result;
    }

    /// <summary>
    /// Same arguments as lrb, but routed to Module1.tpn.
    /// </summary>
    internal unsafe static GAIN_ELEM* lrc(GainBaseList *self, GAIN_ELEM *where, GAIN_ELEM *what)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tpn((CList2Base*)((byte*)(void*)self + 4), (CList2ElBs*)(void*)where, (CList2ElBs*)(void*)what);
        return result;
    }

    /// <summary>
    /// Calls tpm with a null where, the same call lrb makes with an explicit position. Returns the
    /// list itself rather than a node, so calls can be chained.
    /// </summary>
    internal unsafe static GainBaseList* lrd(GainBaseList *self, GAIN_ELEM *e)
    {
        Module1.tpm((CList2Base*)((byte*)(void*)self + 4), null, (CList2ElBs*)(void*)e);
        GainBaseList* result = self;
        return result;
    }

    /// <summary>
    /// lre, lrf and lrg pass what to Module1.tpo, tpp and tpr respectively, and return the
    /// resulting node.
    /// </summary>
    internal unsafe static GAIN_ELEM* lre(GainBaseList *self, GAIN_ELEM *what)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tpo((CList2Base*)((byte*)(void*)self + 4), (CList2ElBs*)(void*)what);
        return result;
    }

    internal unsafe static GAIN_ELEM* lrf(GainBaseList *self, GAIN_ELEM *what)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tpp((CList2Base*)((byte*)(void*)self + 4), (CList2ElBs*)(void*)what);
        return result;
    }

    internal unsafe static GAIN_ELEM* lrg(GainBaseList *self, GAIN_ELEM *what)
    {
        GAIN_ELEM* result;
        result = (GAIN_ELEM*)Module1.tpr((CList2Base*)((byte*)(void*)self + 4), (CList2ElBs*)(void*)what);
        return result;
    }

    /// <summary>
    /// lrh and lri call Module1.tpq and Module1.tps on the embedded CList2Base; neither takes an
    /// element.
    /// </summary>
    internal unsafe static void lrh(GainBaseList *self)
    {
        Module1.tpq((CList2Base*)((byte*)(void*)self + 4));
    }

    internal unsafe static void lri(GainBaseList *self)
    {
        Module1.tps((CList2Base*)((byte*)(void*)self + 4));
    }

    /// <summary>
    /// Starts iter at the node lqw returns, which comes from Module1.tmo, and returns iter.
    /// </summary>
    internal unsafe static GainBaseList.Iter* lrj(GainBaseList *self, GainBaseList.Iter *iter)
    {
        Module1.mgc(iter, Module1.lqw(self));
        GainBaseList.Iter* result = iter;
        return result;
    }

    /// <summary>
    /// Builds the end iterator by starting iter at a null node. Iteration compares against this
    /// null position.
    /// </summary>
    internal unsafe static GainBaseList.Iter* lrk(GainBaseList *self, GainBaseList.Iter *iter)
    {
        Module1.mgc(iter, (GAIN_ELEM*)((IntPtr)0).ToPointer());
        GainBaseList.Iter* result = iter;
        return result;
    }

    /// <summary>
    /// PixelGainList mirrors GainList exactly, with the same CList2ElBs routines, but casts results
    /// to PIX_GAIN_ELEM.
    /// </summary>
    internal unsafe static PIX_GAIN_ELEM* lrl(PixelGainList *self)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tns((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lrm(PixelGainList *self)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tnt((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lrn(PixelGainList *self)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tmk((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lro(PixelGainList *self)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tml((CList2ElBs*)(void*)self);
        return result;
    }

    /// <summary>
    /// The c overloads call the two-argument tmk and tml, just like the GainList versions.
    /// </summary>
    internal unsafe static PIX_GAIN_ELEM* lrn(PixelGainList *self, uint c)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tmk((CList2ElBs*)(void*)self, c);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lro(PixelGainList *self, uint c)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tml((CList2ElBs*)(void*)self, c);
        return result;
    }

    /// <summary>
    /// lrp, lrq, lrr and lrv pass their element through to tnu, tnv, tnw and toa; lrs, lrt and lru
    /// wrap tnz, tnx and tny.
    /// </summary>
    internal unsafe static PIX_GAIN_ELEM* lrp(PixelGainList *self, PIX_GAIN_ELEM *p)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tnu((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)p);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lrq(PixelGainList *self, PIX_GAIN_ELEM *e)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tnv((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)e);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lrr(PixelGainList *self, PIX_GAIN_ELEM *e)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tnw((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)e);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lrs(PixelGainList *self)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tnz((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lrt(PixelGainList *self)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tnx((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lru(PixelGainList *self)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tny((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lrv(PixelGainList *self, PIX_GAIN_ELEM *h)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.toa((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)h);
        return result;
    }

    /// <summary>
    /// PixelGainBaseList mirrors GainBaseList: its CList2Base lives at offset 4, and each wrapper
    /// forwards to the same tp* and tm* routine.
    /// </summary>
    internal unsafe static PIX_GAIN_ELEM* lrw(PixelGainBaseList *self)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tpj((CList2Base*)((byte*)(void*)self + 4));
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lrx(PixelGainBaseList *self)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tmo((CList2Base*)((byte*)(void*)self + 4));
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lry(PixelGainBaseList *self)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tmp((CList2Base*)((byte*)(void*)self + 4));
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lrz(PixelGainBaseList *self, uint c)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tpk((CList2Base*)((byte*)(void*)self + 4), c);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lsa(PixelGainBaseList *self, uint c)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tpl((CList2Base*)((byte*)(void*)self + 4), c);
        return result;
    }

    /// <summary>
    /// lsc and lsd forward where and what to tpm and tpn.
    /// </summary>
    internal unsafe static PIX_GAIN_ELEM* lsc(PixelGainBaseList *self, PIX_GAIN_ELEM *where, PIX_GAIN_ELEM *what)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tpm((CList2Base*)((byte*)(void*)self + 4), (CList2ElBs*)(void*)where, (CList2ElBs*)(void*)what);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lsd(PixelGainBaseList *self, PIX_GAIN_ELEM *where, PIX_GAIN_ELEM *what)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tpn((CList2Base*)((byte*)(void*)self + 4), (CList2ElBs*)(void*)where, (CList2ElBs*)(void*)what);
        return result;
    }

    /// <summary>
    /// Calls tpm with a null where, as lrd does, and returns the list for chaining.
    /// </summary>
    internal unsafe static PixelGainBaseList* lse(PixelGainBaseList *self, PIX_GAIN_ELEM *e)
    {
        Module1.tpm((CList2Base*)((byte*)(void*)self + 4), null, (CList2ElBs*)(void*)e);
        PixelGainBaseList* result = self;
        return result;
    }

    /// <summary>
    /// lsf, lsg and lsh correspond to lre, lrf and lrg; lsi and lsj correspond to lrh and lri.
    /// </summary>
    internal unsafe static PIX_GAIN_ELEM* lsf(PixelGainBaseList *self, PIX_GAIN_ELEM *what)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tpo((CList2Base*)((byte*)(void*)self + 4), (CList2ElBs*)(void*)what);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lsg(PixelGainBaseList *self, PIX_GAIN_ELEM *what)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tpp((CList2Base*)((byte*)(void*)self + 4), (CList2ElBs*)(void*)what);
        return result;
    }

    internal unsafe static PIX_GAIN_ELEM* lsh(PixelGainBaseList *self, PIX_GAIN_ELEM *what)
    {
        PIX_GAIN_ELEM* result;
        result = (PIX_GAIN_ELEM*)Module1.tpr((CList2Base*)((byte*)(void*)self + 4), (CList2ElBs*)(void*)what);
        return result;
    }

    internal unsafe static void lsi(PixelGainBaseList *self)
    {
        Module1.tpq((CList2Base*)((byte*)(void*)self + 4));
    }

    internal unsafe static void lsj(PixelGainBaseList *self)
    {
        Module1.tps((CList2Base*)((byte*)(void*)self + 4));
    }

    /// <summary>
    /// Begin iterator: starts at the node lrx returns, from tmo on the embedded list.
    /// </summary>
    internal unsafe static PixelGainBaseList.Iter* lsk(PixelGainBaseList *self, PixelGainBaseList.Iter *iter)
    {
        Module1.mgd(iter, Module1.lrx(self));
        PixelGainBaseList.Iter* result = iter;
        return result;
    }

    /// <summary>
    /// End iterator: starts at a null node, matching lrk.
    /// </summary>
    internal unsafe static PixelGainBaseList.Iter* lsl(PixelGainBaseList *self, PixelGainBaseList.Iter *iter)
    {
        Module1.mgd(iter, (PIX_GAIN_ELEM*)((IntPtr)0).ToPointer());
        PixelGainBaseList.Iter* result = iter;
        return result;
    }

    /// <summary>
    /// PhaseAttributeList uses the same CList2ElBs wrappers as GainList, casting each returned node
    /// to PH_ATTRIB_VAL.
    /// </summary>
    internal unsafe static PH_ATTRIB_VAL* lso(PhaseAttributeList *self)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tns((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static PH_ATTRIB_VAL* lsp(PhaseAttributeList *self)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tnt((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static PH_ATTRIB_VAL* lsq(PhaseAttributeList *self)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tmk((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static PH_ATTRIB_VAL* lsr(PhaseAttributeList *self)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tml((CList2ElBs*)(void*)self);
        return result;
    }

    /// <summary>
    /// The c overloads forward to the two-argument tmk and tml.
    /// </summary>
    internal unsafe static PH_ATTRIB_VAL* lsq(PhaseAttributeList *self, uint c)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tmk((CList2ElBs*)(void*)self, c);
        return result;
    }

    internal unsafe static PH_ATTRIB_VAL* lsr(PhaseAttributeList *self, uint c)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tml((CList2ElBs*)(void*)self, c);
        return result;
    }

    /// <summary>
    /// lss, lst and lsu pass their element to tnu, tnv and tnw, with the result cast back to
    /// PH_ATTRIB_VAL.
    /// </summary>
    internal unsafe static PH_ATTRIB_VAL* lss(PhaseAttributeList *self, PH_ATTRIB_VAL *p)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tnu((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)p);
        return result;
    }

    internal unsafe static PH_ATTRIB_VAL* lst(PhaseAttributeList *self, PH_ATTRIB_VAL *e)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tnv((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)e);
        return result;
    }

    internal unsafe static PH_ATTRIB_VAL* lsu(PhaseAttributeList *self, PH_ATTRIB_VAL *e)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tnw((CList2ElBs*)(void*)self, (CList2ElBs*)(void*)e);
        return result;
    }

    /// <summary>
    /// lsv and lsw wrap tnz and tnx with no element argument.
    /// </summary>
    internal unsafe static PH_ATTRIB_VAL* lsv(PhaseAttributeList *self)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tnz((CList2ElBs*)(void*)self);
        return result;
    }

    internal unsafe static PH_ATTRIB_VAL* lsw(PhaseAttributeList *self)
    {
        PH_ATTRIB_VAL* result;
        result = (PH_ATTRIB_VAL*)Module1.tnx((CList2ElBs*)(void*)self);
        return result;
    }
}
