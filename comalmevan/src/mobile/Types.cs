/*
 * Shared Type objects for value, interface, array and collection types, each computed once with
 * typeof and held in static readonly fields so other code can compare or pass types without
 * repeating the expressions.
 */
using System;
using System.Text;

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile
{
    public class Types
    {
        /// <summary>
        /// Double_t is fully qualified because, with System also imported, a bare Double would be
        /// ambiguous; StringBuffer_t holds the StringBuilder type and URI_t holds System.Uri.
        /// </summary>
        public static readonly Type 
            Boolean_t           = typeof(bool),
            Date_t              = typeof(Date),
            Double_t            = typeof(com.almevan.compatibility.java.Double),
            IChoiceBox_t        = typeof(IChoiceBox),
            IDatePicker_t       = typeof(IDatePicker),
            IFile_t             = typeof(com.almevan.mobile.IFile),
            IFocusable_t        = typeof(IFocusable),
            Integer_t           = typeof(Integer),
            intArray_t          = typeof(int[]),
            ILabel_t            = typeof(ILabel),
            IRegularExpression_t= typeof(com.almevan.mobile.IRegularExpression),
            ISignaturePad_t     = typeof(ISignaturePad),
            IState_t            = typeof(IState),
            ITextField_t        = typeof(ITextField),
            IVisibility_t       = typeof(IVisibility),
            ObjectArray_t       = typeof(object[]),
            String_t            = typeof(String),
            StringArray_t       = typeof(String[]),
            StringBuffer_t      = typeof(StringBuilder),
            ITimePicker_t       = typeof(ITimePicker),
            URI_t               = typeof(Uri),
            Vector_t            = typeof(Vector);
    }
}
