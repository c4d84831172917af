/*
 * Holds one answer to a form element, either built from arguments or parsed from a "+"-delimited
 * record. `getPersistenceString` writes trigger, form ID, element ID, status and encoded answer in
 * the order the string constructor reads them. `getUpdateData` writes a shorter form: element ID,
 * a status letter and the encoded answer. `getElement` resolves the element definition from the
 * `SupplementalFormElement` registry by ID.
 */
using System;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
	public class SupplementalFormElementAnswer:IPersistable
	{
        /// <summary>
        /// Both IDs must be non-empty or this throws; the answer itself may be null.
        /// </summary>
        public SupplementalFormElementAnswer(int formTrigger, string formID, string formElementID, String formElementAnswer, int formElementAnswerStatus)
		{
			if (EcUtil.isNullEmpty(formID)) 
			{
				throw new IllegalArgumentException("formID arg is null or empty");
			}
			if (EcUtil.isNullEmpty(formElementID)) 
			{
				throw new IllegalArgumentException("formElementID arg is null or empty");
			}
            this.formTrigger = formTrigger;
			this.formID=formID;
			this.formElementID=formElementID;
			this.formElementAnswer=formElementAnswer;
			this.formElementAnswerStatus=formElementAnswerStatus;
		}

		public SupplementalFormElementAnswer(string data)
		{
			string[] aData=EcUtil.sSplit(data, "+");
			int aDataLength=EcUtil.arrayLength(aData);
			// With fewer than five fields nothing is read, so trigger stays -1, IDs and answer
			// stay null and status stays 0.
			if(aDataLength > 4)
			{
                try
                {
                    // An unparsable trigger becomes -1 and an unparsable status becomes 0; the
                    // record is still loaded.
                    formTrigger = Integer.parseInt(aData[0]);
                }
                catch (System.Exception e)
                {
                    formTrigger = -1;
                    e.printStackTrace();
                }
				formID=EcUtil.convertNullTrim(aData[1]);
				formElementID=EcUtil.convertNullTrim(aData[2]);
				try
				{
					formElementAnswerStatus=Integer.parseInt(aData[3]);
				}
				catch(System.Exception e)
				{
					formElementAnswerStatus=0;
					e.printStackTrace();
				}
			  	formElementAnswer=EcUtil.MobileDecode(aData[4]);
            }
		}

        public int formTrigger = -1;
		public String formID = null;
		public String formElementID = null;
		public String formElementAnswer = null;
        public int formElementAnswerStatus;

        public SupplementalFormElement getElement()
		{
            return SupplementalFormElement.getElement(this.formElementID);
		}

		public virtual object getUpdateData()
		{
			System.Text.StringBuilder buf=new System.Text.StringBuilder();
			buf.Append(formElementID);
			buf.Append("+");
			// Statuses 0, 1 and 2 map to "P", "W" and "F"; any other value writes no letter,
			// giving "id++answer".
			switch(formElementAnswerStatus)
			{
				case 0:
					buf.Append("P");
					break;
				case 1:
					buf.Append("W");
					break;
				case 2:
					buf.Append("F");
					break;
			}
			buf.Append("+");
			buf.Append(EcUtil.MobileEncode(formElementAnswer, true));
			return buf.ToString();
		}

		public virtual String getPersistenceString()
		{
			System.Text.StringBuilder buf=new System.Text.StringBuilder();
			buf.Append(EcUtil.valueOf(formTrigger));
			buf.Append("+");
			buf.Append(formID);
			buf.Append("+");
			buf.Append(formElementID);
			buf.Append("+");
			buf.Append(EcUtil.valueOf(formElementAnswerStatus));
			buf.Append("+");
			buf.Append(EcUtil.MobileEncode(formElementAnswer, true));
			return buf.ToString();
		}
	}
}
