/*
 * Abstract base that reads and writes string and Date values on form controls: text fields,
 * labels, time pickers and date pickers. The constructor takes the application and caches its data
 * object for subclasses, which then read controls through the getField overloads and fill them
 * through the setField overloads. Each overload accepts a null control, returning the given
 * default (or null) or doing nothing. The object-typed overloads choose the string or Date path by
 * the runtime type of the value.
 */
using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
    public abstract class DataHandler
    {
    /// <summary>
    /// Both are set once in the constructor. appData keeps the object app.getData() returned at
    /// that moment.
    /// </summary>
    protected IApplication app;
    protected ApplicationData appData;
    // *** CONSTRUCTORS ***
    public DataHandler( IApplication app){
    // A null app is rejected first because the lines below dereference it.
    if (app == null) {
    throw new IllegalArgumentException("app is null");
    }
    this.app = app;
    this.appData = app.getData();
    }
    // *** PROTECTED CONCRETE INSTANCE METHODS ***
    protected virtual string getField( ITextField textField){
    return this.getField(textField, null);
    }
    protected virtual string getField( ITextField textField,  string defaultValue){
    if (textField != null) {
    return textField.getText();
    }
    return defaultValue;
    }
    protected virtual string getField( ITimePicker timePicker){
    if (timePicker != null) {
    return timePicker.getTimeString();
    }
    return null;
    }
    protected virtual string getField( ITimePicker timePicker,  string defaultValue){
    if (timePicker != null) {
    return timePicker.getTimeString();
    }
    return defaultValue;
    }
    protected virtual Date getField( ITimePicker timePicker,  Date defaultValue){
    if (timePicker != null) {
    return timePicker.getTime();
    }
    return defaultValue;
    }
    /// <summary>
    /// Dispatches on asType. String_t reads the time text and Date_t reads the Date, and
    /// defaultValue is passed on only if it already has that type, otherwise null. The result is
    /// null when the picker is null or asType is neither type, whatever defaultValue holds.
    /// </summary>
    protected virtual object getField( ITimePicker timePicker,  Type asType,  object defaultValue){
    object obj = null;
    if (timePicker != null) {
    if (asType == Types.String_t) {
    obj = this.getField(timePicker, (string)(EcUtil.isInstanceOf(Types.String_t, defaultValue) ? defaultValue : null));
    }
    else if (asType == Types.Date_t) {
    obj = this.getField(timePicker, (Date)(EcUtil.isInstanceOf(Types.Date_t, defaultValue) ? defaultValue : null));
    }
    }
    return obj;
    }
    protected virtual string getField( IDatePicker datePicker){
    if (datePicker != null) {
    return datePicker.getDateString();
    }
    return null;
    }
    protected virtual string getField( IDatePicker datePicker, string defaultValue){
    if (datePicker != null) {
    return datePicker.getDateString();
    }
    return defaultValue;
    }
    protected virtual Date getField( IDatePicker datePicker, Date defaultValue){
    if (datePicker != null) {
    return datePicker.getDate();
    }
    return defaultValue;
    }
    /// <summary>
    /// Same dispatch as the time picker version, using the date picker's string or Date.
    /// </summary>
    protected virtual object getField( IDatePicker datePicker, Type asType, object defaultValue){
    object obj = null;
    if (datePicker != null) {
    if (asType == Types.String_t) {
    obj = this.getField(datePicker, (string)(EcUtil.isInstanceOf(Types.String_t, defaultValue) ? defaultValue : null));
    }
    else if (asType == Types.Date_t) {
    obj = this.getField(datePicker, (Date)(EcUtil.isInstanceOf(Types.Date_t, defaultValue) ? defaultValue : null));
    }
    }
    return obj;
    }
    protected virtual void setField( ILabel label, string value){
    if (label != null) {
    // A null value clears the label to an empty string instead of keeping the old text.
    label.setText(value != null ? value : "");
    }
    }
    /// <summary>
    /// A value that fails the string check is ignored, so a Date passed here leaves the field as it
    /// was.
    /// </summary>
    protected virtual void setField( ITextField textField,  object value){
    if (EcUtil.isInstanceOf(Types.String_t, value)) {
    this.setField(textField, (string)value);
    }
    }
    protected virtual void setField( ITextField textField,  string value){
    setField(textField, value, false);
    }
    protected virtual void setField( ITextField textField,  object value, bool bOnlyIfEmpty){
    if (EcUtil.isInstanceOf(Types.String_t, value)) {
    this.setField(textField, (string)value, bOnlyIfEmpty);
    }
    }
    /// <summary>
    /// A null value never overwrites the field. With bOnlyIfEmpty set, text is written only when
    /// the current text counts as empty to EcUtil.isNullEmpty, so existing input is kept.
    /// </summary>
    protected virtual void setField( ITextField textField,  string value, bool bOnlyIfEmpty){
    if (textField != null && value != null) {
    if (!bOnlyIfEmpty || EcUtil.isNullEmpty(textField.getText())) {
    textField.setText(value);
    }
    }
    }
    /// <summary>
    /// String is tested before Date, and the return stops a value from reaching both setters. Any
    /// other type is ignored.
    /// </summary>
    protected virtual void setField( ITimePicker timePicker,  object value){
    if (EcUtil.isInstanceOf(Types.String_t, value)) {
    this.setField(timePicker, (string)value);
    return;
    }
    if (EcUtil.isInstanceOf(Types.Date_t, value)) {
    this.setField(timePicker, (Date)value);
    }
    }
    /// <summary>
    /// Empty strings are skipped. An exception from setTime is printed and swallowed, so the caller
    /// sees no error.
    /// </summary>
    protected virtual void setField( ITimePicker timePicker,  string value){
    if (timePicker != null && !EcUtil.isNullEmpty(value)) {
    try {
    {
    timePicker.setTime(value);
    }
    }
    catch(Exception e){
    e.printStackTrace();
    }
    }
    }
    protected virtual void setField( ITimePicker timePicker,  Date value){
    if (timePicker != null && value != null) {
    try {
    {
    timePicker.setTime(value);
    }
    }
    catch(Exception e){
    e.printStackTrace();
    }
    }
    }
    protected virtual void setField( IDatePicker datePicker,  object value){
    if (EcUtil.isInstanceOf(Types.String_t, value)) {
    this.setField(datePicker, (string)value);
    return;
    }
    if (EcUtil.isInstanceOf(Types.Date_t, value)) {
    this.setField(datePicker, (Date)value);
    }
    }
    /// <summary>
    /// As in the time picker setters, empty strings are skipped and errors from setDate are printed
    /// and swallowed.
    /// </summary>
    protected virtual void setField( IDatePicker datePicker,  string value){
    if (datePicker != null && !EcUtil.isNullEmpty(value)) {
    try {
    {
    datePicker.setDate(value);
    }
    }
    catch(Exception e){
    e.printStackTrace();
    }
    }
    }
    protected virtual void setField( IDatePicker datePicker,  Date value){
    if (datePicker != null && value != null) {
    try {
    {
    datePicker.setDate(value);
    }
    }
    catch(Exception e){
    e.printStackTrace();
    }
    }
    }
    }
}
