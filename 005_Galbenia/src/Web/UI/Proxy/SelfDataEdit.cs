using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Net;

namespace Galbenia.Web.UI.Proxy
{
    /// <summary>
    /// Client proxy for the user-defined record service; each operation has an asynchronous
    /// overload taking onSuccess and a blocking overload returning the result.
    /// </summary>
    public class SelfDataEditServiceProxy : PageServiceProxy
    {
        public SelfDataEditServiceProxy()
            : base("Galbenia.IxveRix/Galbenia.Web.UI.SelfDataEditService.ajax")
        {
        }

        /// <summary>
        /// 增加一条记录
        /// </summary>
        /// <param name="values"></param>
        /// <param name="onSuccess"></param>
        public void AddSelfDataRecord(IHashObject values, Galbenia.Net.WebServiceSucceedEventHandler<bool> onSuccess)
        {
            // Method and parameter names must match the server service exactly, since the call is
            // bound by these strings.
            base.Invoke<bool>("AddSelfDataRecord"/*方法名*/,
                new HashObject(new string[] { "values" } /* 参数名列表*/, new object[] { values } /* 参数列表*/),
                onSuccess/* 成功时运行的处理方法*/);
        }

        /// <summary>
        /// 增加一条记录
        /// </summary>
        /// <param name="values"></param>
        public bool AddSelfDataRecord(IHashObject values)
        {
            return base.Invoke<bool>("AddSelfDataRecord"/*方法名*/,
                new HashObject(new string[] { "values" } /* 参数名列表*/, new object[] { values } /* 参数列表*/));
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="values"></param>
        /// <param name="onSuccess"></param>
        public void UpdateSelfDataRecord(IHashObject values, Galbenia.Net.WebServiceSucceedEventHandler<bool> onSuccess)
        {
            base.Invoke<bool>("UpdateSelfDataRecord"/*方法名*/,
                new HashObject(new string[] { "values" } /* 参数名列表*/, new object[] { values } /* 参数列表*/),
                onSuccess/* 成功时运行的处理方法*/);
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="values"></param>
        public bool UpdateSelfDataRecord(IHashObject values)
        {
            return base.Invoke<bool>("UpdateSelfDataRecord"/*方法名*/,
                new HashObject(new string[] { "values" } /* 参数名列表*/, new object[] { values } /* 参数列表*/));
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="values"></param>
        /// <param name="onSuccess"></param>
        public void DelSelfDataRecord(IHashObject values, Galbenia.Net.WebServiceSucceedEventHandler<bool> onSuccess)
        {
            base.Invoke<bool>("DelSelfDataRecord"/*方法名*/,
                new HashObject(new string[] { "values" } /* 参数名列表*/, new object[] { values } /* 参数列表*/),
                onSuccess/* 成功时运行的处理方法*/);
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="values"></param>
        public bool DelSelfDataRecord(IHashObject values)
        {
            return base.Invoke<bool>("DelSelfDataRecord"/*方法名*/,
                new HashObject(new string[] { "values" } /* 参数名列表*/, new object[] { values } /* 参数列表*/));
        }

        /// <summary>
        /// 删除多条记录
        /// </summary>
        /// <param name="valuelist"></param>
        /// <param name="onSuccess"></param>
        public void DelSelfDataRecordList(System.Collections.IList valuelist, Galbenia.Net.WebServiceSucceedEventHandler<bool> onSuccess)
        {
            // The whole list is sent as one "valuelist" parameter in a single call.
            base.Invoke<bool>("DelSelfDataRecordList"/*方法名*/,
                new HashObject(new string[] { "valuelist" } /* 参数名列表*/, new object[] { valuelist } /* 参数列表*/),
                onSuccess/* 成功时运行的处理方法*/);
        }

        /// <summary>
        /// 删除多条记录
        /// </summary>
        /// <param name="valuelist"></param>
        public bool DelSelfDataRecordList(System.Collections.IList valuelist)
        {
            return base.Invoke<bool>("DelSelfDataRecordList"/*方法名*/,
                new HashObject(new string[] { "valuelist" } /* 参数名列表*/, new object[] { valuelist } /* 参数列表*/));
        }

        /// <summary>
        /// 判断当前根据父级节点类型ID和当前节点类型ID获取要增加的序号
        /// </summary>
        /// <param name="parTypeid"></param>
        /// <param name="onSuccess"></param>
        public void CheckParentSounum(int dataTypeid, string parTypeid, Galbenia.Net.WebServiceSucceedEventHandler<int> onSuccess)
        {
            // Returns the sequence number for a new node, computed on the server from the data
            // type id and the parent type id.
            base.Invoke<int>("CheckParentSounum"/*方法名*/,
                new HashObject(new string[] { "dataTypeid", "parTypeid" } /* 参数名列表*/, new object[] { dataTypeid, parTypeid } /* 参数列表*/),
                onSuccess/* 成功时运行的处理方法*/);
        }

        /// <summary>
        /// 判断当前根据父级节点类型ID和当前节点类型ID获取要增加的序号
        /// </summary>
        /// <param name="parTypeid"></param>
        public int CheckParentSounum(int dataTypeid, string parTypeid)
        {
            return base.Invoke<int>("CheckParentSounum"/*方法名*/,
                new HashObject(new string[]{ "dataTypeid", "parTypeid"}/* 参数名列表*/, new object[] { dataTypeid, parTypeid } /* 参数列表*/));
        }
    }
}
