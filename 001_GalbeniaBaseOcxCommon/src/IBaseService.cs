/*
 * Contract of the root service: two child-service properties plus hard-id, capture-image and
 * hot-key calls.
 */
using System;

namespace Galbenia.BaseOcx.Common
{
    public interface IBaseService
    {
        IPosService PosService { get; }

        IReportService ReportService { get; }

        String GetLocalHardId();

        Byte[] GetCaptureImage(Int32 mode);

        Boolean RegisterHotKey(Int32 id, int modifier, Int32 vk, Object facade); 
        
    }
}
