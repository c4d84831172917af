/*
 * Records, redraws and serializes a handwritten signature as strokes of points. Pen events arrive
 * in order through penDown, penMoved and penUp. penDown opens a stroke whose first entry is the
 * pad size, penMoved appends points inside the pad and draws each new segment, and penUp files the
 * stroke into lines. drawSignature scales the stored strokes onto a pad. getEncodedSignatureData
 * and loadEncodedSignatureData convert them to and from a hex string in which each stroke's first
 * point has 128 added to its Y.
 */
using System;
using System.Collections.Generic;
using System.Text;

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;
using Microsoft.WindowsCE.Forms;
using System.Drawing;
using Math = com.almevan.compatibility.java.Math;



namespace com.almevan.mobile.data
{
    public class SignatureData
    {
        public struct PointF
        {
            public PointF(float x, float y)
            {
            X = x;
            Y = y;
            }
            
            public float X;
            public float Y;
            };
        /// <summary>
        /// The encoding scales strokes down to this width, and loaded strokes use it as their
        /// reference width.
        /// </summary>
        public const int MAX_ENCODED_SIG_WIDTH = 240;
        private bool bPenDown;
        /// <summary>
        /// penDown only opens a stroke while this is false, and penMoved only records while it is
        /// true.
        /// </summary>
        private bool bCollectPoints;
        /// <summary>
        /// Holds the stroke in progress. Index 0 is the pad width and height, and the real points
        /// follow it.
        /// </summary>
        private List<SignatureData.PointF> points;
        /// <summary>
        /// Finished strokes, each in the same layout as points.
        /// </summary>
        private List<List<SignatureData.PointF>> lines;
        // *** CONSTRUCTORS ***
        public SignatureData(){
        this.points = new List<SignatureData.PointF>();
        this.lines = new List<List<SignatureData.PointF>>();
        }
        // *** PUBLIC INSTANCE METHODS ***
        public bool hasData() {
        // A stroke still in progress counts as data.
        return ListExtensions.size(this.points) > 0 || ListExtensions.size(this.lines) > 0;
        }
        public bool isPenDown() {
        return this.bPenDown;
        }
        public List<List<SignatureData.PointF>> getLines() {
        return this.lines;
        }
        public void clear(){
        this.bCollectPoints = false;
        ListExtensions.clear(this.lines);
        ListExtensions.clear(this.points);
        }
        public bool penDown( int x, int y, RectangleF sigPadSize){
        return this.penDown(new SignatureData.PointF(x, y), sigPadSize);
        }
        public bool penDown( float x, float y, RectangleF sigPadSize){
        return this.penDown(new SignatureData.PointF(x, y), sigPadSize);
        }
        public bool penDown( SignatureData.PointF pt, RectangleF sigPadSize){
        bool b = false;
        // Opens a stroke only if none is open and the point lies strictly inside the pad, so a
        // touch on an edge is refused. The size entry is stored so that drawing and encoding can
        // later scale from the width the stroke was recorded at.
        if (!this.bCollectPoints && 0 < pt.X && pt.X < sigPadSize.Width && 0 < pt.Y && pt.Y < sigPadSize.Height) {
        this.bCollectPoints = true;
        this.bPenDown = true;
        ListExtensions.clear(this.points);
        ListExtensions.add(this.points, new SignatureData.PointF(sigPadSize.Width, sigPadSize.Height));
        ListExtensions.add(this.points, pt);
        b = true;
        }
        return b;
        }
        public bool penMoved( int x, int y, RectangleF sigPadSize, ISignaturePad sigPad){
        return this.penMoved(new SignatureData.PointF(x, y), sigPadSize, sigPad);
        }
        public bool penMoved( float x, float y, RectangleF sigPadSize, ISignaturePad sigPad){
        return this.penMoved(new SignatureData.PointF(x, y), sigPadSize, sigPad);
        }
        public bool penMoved( SignatureData.PointF pt, RectangleF sigPadSize, ISignaturePad sigPad){
        bool b = false;
        // A point outside the pad is dropped without ending the stroke.
        if (this.bCollectPoints && 0 < pt.X && pt.X < sigPadSize.Width && 0 < pt.Y && pt.Y < sigPadSize.Height) {
        ListExtensions.add(this.points, pt);
        int count = ListExtensions.size(this.points);
        // A count above 2 means at least two real points after the size entry, so a segment
        // exists. Drawing errors are ignored so that recording continues.
        if (sigPad != null && count > 2) {
        try{
        SignatureData.PointF previous = ListExtensions.get(this.points, count - 2);
        sigPad.drawLine(previous.X, previous.Y, pt.X, pt.Y);
        }
        catch (Exception) {
        }
        }
        b = true;
        }
        return b;
        }
        public bool penUp(){
        bool b = false;
        // This is cleared even when no stroke is open.
        this.bPenDown = false;
        if (this.bCollectPoints) {
        this.bCollectPoints = false;
        ListExtensions.add(this.lines, this.points);
        // A fresh list is required because penDown clears points in place, which would otherwise
        // empty the stroke just stored in lines.
        this.points = new List<SignatureData.PointF>();
        b = true;
        }
        return b;
        }
        public void drawSignature( ISignaturePad signaturePad){
        if (signaturePad != null) {
        for (int i = 0; i < ListExtensions.size(this.lines); i++) {
        List<SignatureData.PointF> stroke = ListExtensions.get(this.lines, i);
        if (ListExtensions.size(stroke) > 2) {
        // Scale is the pad width divided by the recorded width. Recorded at 480 and drawn at 240
        // gives 0.5, so (100,60) becomes (50,30). The loop starts at 2 because index 0 is the size
        // entry.
        float scale = signaturePad.getWidth() / ListExtensions.get(stroke, 0).X;
        for (int j = 2; j < ListExtensions.size(stroke); j++) {
        SignatureData.PointF from = ListExtensions.get(stroke, j - 1);
        SignatureData.PointF to = ListExtensions.get(stroke, j);
        float x1 = Math.round(from.X * scale);
        float y1 = Math.round(from.Y * scale);
        float x2 = Math.round(to.X * scale);
        float y2 = Math.round(to.Y * scale);
        // Segments that round to a single point are skipped.
        if (x1 != x2 || y1 != y2) {
        signaturePad.drawLine(x1, y1, x2, y2);
        }
        }
        }
        }
        }
        }
        public string getEncodedSignatureData(){
        int capacity = 0;
        for (int i = 0; i < ListExtensions.size(this.lines); i++) {
        List<SignatureData.PointF> stroke = ListExtensions.get(this.lines, i);
        // Reserves four characters per point, not counting the size entry.
        capacity += (ListExtensions.size(stroke) - 1) * 4;
        }
        StringBuilder sb = new StringBuilder(capacity);
        for (int j = 0; j < ListExtensions.size(this.lines); j++) {
        List<SignatureData.PointF> stroke = ListExtensions.get(this.lines, j);
        if (ListExtensions.size(stroke) > 2) {
        // Scaling only ever shrinks. On a 480-wide pad the scale is 0.5, and a first point of
        // (200,100) becomes (100,50), then Y becomes 178 with the start marker. Strokes recorded
        // on a pad at most 240 wide keep their raw coordinates, which the int casts below
        // truncate.
        float scale = MAX_ENCODED_SIG_WIDTH / ListExtensions.get(stroke, 0).X;
        for (int k = 1; k < ListExtensions.size(stroke); k++) {
        SignatureData.PointF point = ListExtensions.get(stroke, k);
        float x = point.X;
        float y = point.Y;
        if (scale < 1) {
        x = Math.round(x * scale);
        y = Math.round(y * scale);
        }
        if (k == 1) {
        y += 128;
        }
        // Each value must fit in one byte below 255, and a Y after the first point must stay below
        // 128. Points that do not fit are logged and left out, not clamped.
        if (x >= 0 && x < 255 && y >= 0 && y < (k == 1 ? 255 : 128)) {
        sb.append(EcUtil.padHex((int)x));
        sb.append(EcUtil.padHex((int)y));
        }
        else{
        EcUtil.println("SignatureData.getEncodedSignatureData(): discarding point (" + point.X + "," + point.Y + ") scaled to (" + x + "," + y + ")");
        }
        }
        }
        }
        string encoded = sb.toString();
        // A result shorter than eight characters is returned as an empty string.
        if (encoded.length() < 8) {
        encoded = "";
        }
        return encoded.toUpperCase();
        }

        public void loadEncodedSignatureData( string encodedSignatureData){
        try {
        // Strokes are cleared first, so a null or empty string leaves no signature.
        this.clear();
        if (!EcUtil.isNullEmpty(encodedSignatureData)) {
        bool valid = false;
        int x = 0;
        int y = 0;
        List<SignatureData.PointF> stroke = null;
        int length = encodedSignatureData.length();
        int i = 0;
        // Reads four characters per point, two hex digits for x and two for y. A trailing group
        // shorter than four characters is ignored.
        while (i + 3 < length) {
        try {
        string hex = encodedSignatureData.substring(i, i + 2);
        x = Integer.parseInt(hex, 16);
        hex = encodedSignatureData.substring(i + 2, i + 4);
        y = Integer.parseInt(hex, 16);
        valid = x >= 0 && x < 255 && y >= 0 && y < 255;
        if (valid) {
        // A Y of 128 or more marks a stroke start. The previous stroke is filed, and the new one
        // gets (240,0) as its size entry, so drawSignature scales it by pad width over 240.
        if (y >= 128) {
        if (stroke != null && ListExtensions.size(stroke) > 0) {
        ListExtensions.add(this.lines, stroke);
        }
        stroke = new List<SignatureData.PointF>();
        ListExtensions.add(stroke, new SignatureData.PointF(MAX_ENCODED_SIG_WIDTH, 0));
        y -= 128;
        ListExtensions.add(stroke, new SignatureData.PointF(x, y));
        }
        else if (stroke != null) {
        ListExtensions.add(stroke, new SignatureData.PointF(x, y));
        }
        }
        }
        catch (Exception ex) {
        // A group that fails to parse is skipped, and i still advances below.
        ex.printStackTrace();
        }
        i += 4;
        }
        // valid holds the result of the last group whose two values both parsed, so the final
        // stroke is kept only if that group was in range.
        if (valid && stroke != null && ListExtensions.size(stroke) > 0) {
        ListExtensions.add(this.lines, stroke);
        }
        }
        }
        catch (Exception e) {
        e.printStackTrace();
        }
        }
    }
}
