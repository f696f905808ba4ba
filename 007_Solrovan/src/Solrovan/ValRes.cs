/*
 * Holds a string key with three result values of different integer widths, all set together by the
 * constructor and stored exactly as given, with no validation or defaults.
 */
using System.Runtime.CompilerServices;
using Solrovan;
using Solrovan.Components;
using Solrovan.Exchange;
using Solrovan.Sys;
using D3API.Common;
using Solrovan.UI;
using Solrovan.Logging;
using Solrovan.RegexLib;
using msclr.interop;
using D3API.AirSchedule;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Solrovan {
    unsafe class ValRes {
        public string Key;
        public int Res1;
        public long Res2;
        public uint Res3;

        public ValRes(string str, int res1, long res2, uint res3) {
            Key = str;
            Res1 = res1;
            Res2 = res2;
            Res3 = res3;
        }
    }
}
