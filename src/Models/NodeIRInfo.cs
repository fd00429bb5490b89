/*
 * Describes one stored IR code. It keeps the codes for product, maker, model, remote and function
 * next to their display names, plus the pulse timing, repeat count, type and raw values. The
 * constructor converts the numeric columns from strings, and ToString returns ir_name for list
 * display.
 */
using static PelteLin.Common.FuncMath;

namespace PelteLin.Models
{
    public class NodeIRInfo : Java.Lang.Object
    {
        public string cr_time { get; set; }

        public int ir_code { get; set; }
        public string ir_product { get; set; }
        public string ir_maker { get; set; }
        public string ir_model { get; set; }
        public string ir_remocon { get; set; }
        public string ir_function { get; set; }

        public string ir_product_Name { get; set; }
        public string ir_maker_name { get; set; }
        public string ir_model_name { get; set; }
        public string ir_remocon_name { get; set; }
        public string ir_function_name { get; set; }

        public string store_id { get; set; }
        public int pulse_interval { get; set; }
        public int off_interval { get; set; }
        public int on_interval { get; set; }
        public int count { get; set; }
        public int ir_types { get; set; }
        public string ir_values { get; set; }
        public string comments { get; set; }
        public string ir_name { get; set; }

        public NodeIRInfo()
        {

        }

        /// <summary>
        /// Callers must follow the parameter order, which puts function before remote in both the
        /// code group and the name group, while the properties declare remote first. Passing them
        /// in property order would store each value in the other field.
        /// </summary>
        public NodeIRInfo
            (         
            string pCreateTime,
            string pIRCode,
            string pStoreID,
            string pIRProduct,
            string pIRMaker,
            string pIRModel,
            string pIRFunction,
            string pIRRemocon,

            string pIRProductName,
            string pIRMakerName,
            string pIRModelName,
            string pIRFunctionName,
            string pIRRemoconName,

            string pIRName,
            
            string pPulseInterval,
            string pOffInterval,
            string pONInterval,
            string pCount,
            string pIRTypes,
            string pIRValues,
            string pComments
            )
        {
            cr_time = pCreateTime;
            ir_code = Vali(pIRCode);
            store_id = pStoreID;

            ir_product = pIRProduct;
            ir_maker = pIRMaker;
            ir_model = pIRModel;
            ir_function = pIRFunction;
            ir_remocon = pIRRemocon;


            ir_product_Name = pIRProductName;
            ir_maker_name = pIRMakerName;
            ir_model_name = pIRModelName;
            ir_remocon_name = pIRRemoconName;
            ir_function_name = pIRFunctionName;

            ir_name = pIRName;
            // Timing, count and type arrive as text and go through Vali, while ir_values is kept
            // as raw text.
            pulse_interval = Vali(pPulseInterval);
            off_interval = Vali(pOffInterval);
            on_interval = Vali(pONInterval);
            count = Vali(pCount);
            ir_types = Vali(pIRTypes);
            ir_values = pIRValues;
            comments = pComments;
        }

        /// <summary>
        /// Lists and adapters that call ToString on these objects show ir_name.
        /// </summary>
        public override string ToString()
        {
            return ir_name;
        }

    }
}
