/*
 * Shows a web page in a docked WebBrowser as one state of the application. initState takes the URL
 * and an optional return state from the config before the base initState calls createUI. createUI
 * labels only the Back key and hands the URL to loadURI. loadURI may set the window title from the
 * query string, then navigates. Back moves to the chosen state, and hiding the state stops a page
 * still loading.
 */
using System;
using com.almevan.compatibility.java;
using System.Windows.Forms;
using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui {
    public class WebUI : FormState {

        protected string sURL;
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private WebBrowser webView;
        /// <summary>
        /// Defaults to MENU_STATE, and a -1 from config is mapped back to it.
        /// </summary>
        protected int transitionToState = StateMachine.MENU_STATE;

        public WebUI() {
            InitializeComponent();
        }

        /// <summary>
        /// A string config is the URL. An object[] config may hold the URL at [0] and an Integer
        /// target state at [1], for example { url, 5 }. sURL must be set here because createUI runs
        /// inside base.initState. A first element that is not a string leaves sURL null, which
        /// shows the empty-URL page.
        /// </summary>
        public override void initState(IApplication app, int stateID, object stateConfig) {
            this.sURL = null;
            if(stateConfig == null) {
                throw new IllegalArgumentException("stateConfig is null");
            } else if(stateConfig is string) {
                this.sURL = (string)stateConfig;
            } else if(stateConfig is object[]) {
                object[] configParts = (object[])stateConfig;
                if(configParts.Length > 0 && configParts[0] is string) {
                    this.sURL = (string)configParts[0];
                }
                if(configParts.Length > 1 && configParts[1] is Integer) {
                    this.transitionToState = ((Integer)configParts[1]).intValue();
                }
            } else {
                throw new IllegalArgumentException("stateConfig is not a String or an Object[]");
            }

            if(transitionToState == -1)
                transitionToState = StateMachine.MENU_STATE;

            base.initState(app, stateID, stateConfig);
        }

        protected override void createUI() {
            // The empty right text hides the right button and menu item, leaving only Back.
            setButtonText("Back", "");

            if(EcUtil.isNullEmpty(sURL)) {
                webView.DocumentText = "<html><body>Error: URL is empty!</body></html>";
            } else {
                // The Uri constructor throws on a malformed string, and that case shows an
                // error page.
                try {
                    System.Uri uri = new System.Uri(this.sURL);
                    loadURI(uri);
                } catch(UriFormatException e) {
                    webView.DocumentText = "<html><body>Malformed URI: <p>" + this.sURL + "</p><p>" + e.Message + "</p></body></html>";
                }
            }
        }

        /// <summary>
        /// Uses the title= value from the query. For maps.google.com without one, it falls back to
        /// q= and then daddr=. Example: query "?q=Main+St&amp;z=10" finds q= at 1, so the value
        /// starts at 3 and ends at the &amp; at 10, giving "Main+St" before unescaping. A key at
        /// the very end with an empty value fails the length check and leaves the title unchanged.
        /// Any exception replaces the page with an error page.
        /// </summary>
        protected void loadURI(System.Uri uri) {
            try {
                if(uri == null) {
                    webView.DocumentText = "<html><body>Malformed URI: \n" + uri + "</body></html>";
                } else {
                    if(!EcUtil.isNullEmpty(uri.Query)) {
                        // title=
                        string title = null;
                        int indexReplace = uri.Query.IndexOf("title=");
                        if(indexReplace >= 0)
                            indexReplace += 6;

                        if(0 <= indexReplace && indexReplace < uri.Query.length()) {
                            int indexEnd = uri.Query.IndexOf("&", indexReplace);
                            if(indexEnd == -1) {
                                title = uri.Query.Substring(indexReplace);
                            } else {
                                title = uri.Query.Substring(indexReplace, indexEnd - indexReplace);
                            }
                        }

                        if(EcUtil.isNullEmpty(title) && uri.Host.Equals("maps.google.com")) {
                            // q=
                            indexReplace = uri.Query.IndexOf("q=");
                            if(indexReplace >= 0)
                                indexReplace += 2;

                            // or daddr=
                            if(indexReplace < 0) {
                                indexReplace = uri.Query.IndexOf("daddr=");
                                if(indexReplace >= 0)
                                    indexReplace += 6;
                            }

                            if(0 <= indexReplace && indexReplace < uri.Query.length()) {
                                int indexEnd = uri.Query.IndexOf("&", indexReplace);
                                if(indexEnd == -1) {
                                    title = uri.Query.Substring(indexReplace);
                                } else {
                                    title = uri.Query.Substring(indexReplace, indexEnd - indexReplace);
                                }
                            }
                        }

                        if(title != null)
                            this.Text = EcUtil.unescapeURI(title);
                    }
                }

                webView.Navigate(uri);
            } catch(Exception e) {
                string err = "<html><body>Error loading URI: <p>" + uri + "</p><p>" + e.Message + "</p></body></html>";
                webView.DocumentText = err;
            }
        }

        /// <summary>
        /// Stopping a busy load when hiding keeps the browser from continuing to fetch after the
        /// state is left.
        /// </summary>
        protected override void showUI(bool bSetVisible) {

            if(!bSetVisible) {
                if(webView.IsBusy)
                    webView.Stop();
            }

            base.showUI(bSetVisible);
        }

        protected WebBrowser getWebView() {
            return this.webView;
        }

        protected override void btnLeftClicked() {
            app.transitionState((this.transitionToState == -1) ? StateMachine.MENU_STATE : this.transitionToState);
        }

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The base constructor has already built the FormState buttons and menu. This replaces
        /// Menu with WebUI's own mainMenu1 and adds the browser filling the client area.
        /// </summary>
        private void InitializeComponent() {
            this.mainMenu1 = new MainMenu();
            this.webView = new WebBrowser();
            this.SuspendLayout();
            // 
            // webView
            // 
            this.webView.Dock = DockStyle.Fill;
            this.webView.Location = new System.Drawing.Point(0, 0);
            this.webView.Name = "webBrowser";
            this.webView.Size = new System.Drawing.Size(240, 268);
            // 
            // WebUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.webView);
            this.Menu = this.mainMenu1;
            this.Name = "WebUI";
            this.ResumeLayout(false);
        }
    }
}
