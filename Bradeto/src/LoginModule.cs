/*
 * Logs a module in to a named service using a NetworkCredential. Opening calls Connect, which
 * takes the credential from the password store when stored passwords are not in doubt, or builds
 * it from values already set, and otherwise asks InteractiveTasks to prompt. Once a credential
 * exists, Connect either connects inline and declares the module open or failed, or defers the
 * connection to OpenInThread when BackgroundConnect is set. A failure discards the credential and
 * password and stops the stored password from being used, so the next attempt needs new input.
 * SetCredentials and SetCredential replace the values and connect immediately.
 */
using System;
using System.Net;
using System.Security.Cryptography;

namespace Bradeto
{
    public abstract class LoginModule<T> : EncapsulatingComputingModule<T>, IHasNetworkCredential
    {
        private string _UserName = null;
        private string _Password = null;
        private string _Domain = null;
        private string _Service = null;

        private bool _DoubtStoredPassword = false;
        private NetworkCredential _Credential = null;

        private bool _BackgroundConnect = false;

        public LoginModule(string aService)
        {
            _Service = aService;
        }

        public string ServiceName
        {
            get
            {
                return _Service;
            }
        }


        public bool BackgroundConnect
        {
            get
            {
                return _BackgroundConnect;
            }
            protected set
            {
                _BackgroundConnect = value;
            }
        }


        private void Connect()
        {
            /* Stored password */

            if (_Credential == null)
            {
                if (!_DoubtStoredPassword)
                {
                    NetworkCredential lCredential = PasswordStore.GetFor(this.ServiceName);
                    if (lCredential != null)
                    {
                        // The stored entry is used only when no user name is set yet or it is for
                        // the same user; an entry for another user is ignored.
                        if (string.IsNullOrEmpty(_UserName) ||
                            (_UserName == lCredential.UserName))
                        {
                            _UserName = lCredential.UserName;
                            _Domain = lCredential.Domain;
                            _Password = lCredential.Password;
                        }
                    }
                }

                /* Command line or runtime */
                if (_UserName != null && _Password != null && _Domain != null)
                {
                    _Credential = new NetworkCredential(_UserName, _Password, _Domain);
                }
                else
                {
                    /* from dialog box */
                    InteractiveTasks.PromptFor(this);
                }
            }

            /* It may still be null if nothing applies */
            if (_Credential != null)
            {
                if (_BackgroundConnect)
                {
                    // In this path, DoThreadOpen below runs DoConnect with the credential built
                    // here.
                    this.OpenInThread();
                }
                else
                {
                    try
                    {
                        // DeclareOpen is reached only if DoConnect returns normally; any exception
                        // marks the module failed instead of propagating to the caller.
                        this.DoConnect(_Credential);
                        this.DeclareOpen();
                    }
                    catch (Exception e)
                    {
                        this.DeclareFailed(e);
                    }
                }
            }
        }

        protected internal override void DoThreadOpen()
        {
            // The base open step runs before DoConnect, using the _Credential that Connect built.
            base.DoThreadOpen();
            this.DoConnect(_Credential);
        }

        protected override void OnFailed(EventArgs e)
        {
            base.OnFailed(e);
            // Clearing the password and doubting the store means the next Connect neither reuses
            // the rejected password nor reloads the stored one; with the password null, it prompts
            // instead.
            _Credential = null;
            _Password = null;
            _DoubtStoredPassword = true;
        }

        protected override void DoOpen()
        {
                Connect();
        }

        protected abstract void DoConnect(NetworkCredential aCredential);

        protected override void DoClose()
        {
            this.DeclareClosed();
        }

        private void InternalSetCredentials(NetworkCredential aCredentials, string aUserName, string aPassword, string aDomain)
        {
            this.DontChangeWhileOpen("Credential");
            // Stored passwords are doubted so that Connect uses exactly the values passed here
            // rather than reloading the store.
            _DoubtStoredPassword = true;
            _Credential = aCredentials;
            _UserName = aUserName;
            _Password = aPassword;
            _Domain = aDomain;
            Connect();
        }

        public void SetCredentials(string aUserName, string aPassword, string aDomain)
        {
            // With no credential object, Connect builds one from these three strings, or prompts
            // if any of them is null.
            this.InternalSetCredentials(null, aUserName, aPassword, aDomain);
        }

        public string UserName
        {
            get
            {
                return _UserName;
            }
        }

        public string Domain
        {
            get
            {
                return _Domain;
            }
        }

        public void SetCredential(NetworkCredential aCredentials)
        {
            // The credential is saved after Connect returns; an inline connection catches its own
            // exceptions, so the credential is saved whether or not that connection succeeded.
            this.InternalSetCredentials(aCredentials, aCredentials.UserName, aCredentials.Password, aCredentials.Domain);
            PasswordStore.SetFor(ServiceName, aCredentials);
        }

        public string ResourceName
        {
            get { return this.ServiceName; }
        }

        public override string ArgumentsText
        {
            get { return this.ServiceName; }
        }
    }
}
