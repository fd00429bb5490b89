/*
 * Carries the outcome of an operation: a success flag plus optional payloads as an object, a
 * DataTable, a string dictionary and two texts. The table and dictionary start empty rather than
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PelteLin.Models
{
    public class NodeResult : Java.Lang.Object
    {

        public bool result;
        public object data; // object data; 대체 : 조회용
        public bool isData;

        public System.Data.DataTable dataTable = new DataTable();
        
        public Dictionary<string, string> dic = new Dictionary<string, string>();
        public string resultData = string.Empty;

        public string description = string.Empty;
        public NodeResult()
        {
        }

        /// <summary>
        /// 처리결과
        /// </summary>
        /// <param name="pResult">결과값</param>
        public NodeResult(bool pResult)
        {
            this.result = pResult;
        }

        /// <summary>
        /// 처리결과
        /// </summary>
        /// <param name="pResult">결과값</param>
        /// <param name="pDescription">결과 설명</param>
        public NodeResult(bool pResult, string pDescription)
        {
            this.result = pResult;
            // The text goes to resultData on success and to description on failure, so callers
            // should read the field that matches result.
            if (pResult)
                this.resultData = pDescription;
            else
                this.description = pDescription;
        }
         
    }
}
