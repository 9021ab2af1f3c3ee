/*
 * Tests the shared GUI pieces: the OK and Cancel dialog, the credential form and its prompt
 * registration, the wait cursor counting, drag detection, the native system menu, the property
 * dialog and the sub-menu builder. Small subclasses expose protected members, so tests can press
 * buttons and feed mouse events without real input. CredentialRequestor returns fixed values and
 * keeps whatever credential it is given. Forms are disposed in each test because disposal also
 * ends prompt registration.
 */
using System;
using System.Net;
using System.Windows.Forms;
using NUnit.Framework;

namespace Bradeto.Gui.Test
{
    /// <summary>
    /// Counts how often changes are applied, so OK and Cancel can be told apart.
    /// </summary>
    public class TestDialog : OkCancelDialog
    {
        public int Applied;

        protected override void OnApplyChanges(EventArgs e)
        {
            base.OnApplyChanges(e);
            Applied++;
        }

        /// <summary>
        /// Presses the dialog's protected buttons as a user would.
        /// </summary>
        public void ClickOk() { button_OK.PerformClick(); }
        public void ClickCancel() { button_Cancel.PerformClick(); }
    }

    public class TestMainForm : StandardForm
    {
        /// <summary>
        /// Registering as the main form makes this the form that shows the wait cursor.
        /// </summary>
        public TestMainForm() { RegisterAsMain(); }
    }

    public class TestUserControl : StandardUserControl
    {
        public int DragStarts;

        /// <summary>
        /// Counts drag starts and checks that a cursor can be built from the mouse-down event that
        /// began the drag.
        /// </summary>
        protected override void OnDragStart(DragStartEventArgs e)
        {
            DragStarts++;
            Assert.IsNotNull(BuildCursor(e.MouseDownEvent, true));
        }

        /// <summary>
        /// These call the mouse handlers directly, so no window or real mouse is needed.
        /// </summary>
        public void Press(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        public void Move(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
        public void Release(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
    }

    /// <summary>
    /// A requestor with a fixed resource, user name and domain that keeps the credential it is
    /// given.
    /// </summary>
    public class CredentialRequestor : IHasNetworkCredential
    {
        public NetworkCredential Credential;
        public string ResourceName { get { return "Mail server"; } }
        public string UserName { get { return "known"; } }
        public string Domain { get { return "home"; } }
        public void SetCredential(NetworkCredential aCredential) { Credential = aCredential; }
    }

    public class TestSubMenu : SubMenu
    {
        /// <summary>
        /// Adds one item each time the menu is built, so the tests can see when building happens.
        /// </summary>
        protected override void OnBuildMenu(EventArgs e)
        {
            Add(new ToolStripMenuItem("Built"));
        }
    }

    [TestFixture]
    public class GuiTest
    {
        [Test]
        public void OkAppliesAndCancelDoesNot()
        {
            using (TestDialog d = new TestDialog())
            {
                d.Show();
                d.ClickOk();
                Assert.AreEqual(1, d.Applied);
                Assert.AreEqual(DialogResult.OK, d.DialogResult);
            }
            using (TestDialog d = new TestDialog())
            {
                d.Show();
                d.ClickCancel();
                Assert.AreEqual(0, d.Applied);
                Assert.AreEqual(DialogResult.Cancel, d.DialogResult);
            }
        }

        [Test]
        public void CredentialFormHandsTheTypedCredentialToItsRequestor()
        {
            CredentialRequestor r = new CredentialRequestor();
            // Registers r as the open credential prompt; it stays registered until the form is
            // disposed.
            InteractiveTasks.PromptFor(r);
            NetworkCredentialForm f = new NetworkCredentialForm();
            f.Attach(r);
            f.Show();
            Assert.AreEqual("known", f.Controls.Find("textBox_UserName", true)[0].Text);
            // Only the password is typed; the user name and domain come from the requestor through
            // Attach.
            f.Controls.Find("textBox_Password", true)[0].Text = "secret";
            ((Button)f.Controls.Find("button_OK", true)[0]).PerformClick();
            Assert.AreEqual("known", r.Credential.UserName);
            Assert.AreEqual("secret", r.Credential.Password);
            Assert.AreEqual("home", r.Credential.Domain);

            Assert.AreSame(r, InteractiveTasks.GetPrompt<IHasNetworkCredential>());
            f.Dispose();
            Assert.IsNull(InteractiveTasks.GetPrompt<IHasNetworkCredential>());
        }

        [Test]
        public void UpdatesShowTheWaitCursorOnTheMainForm()
        {
            using (TestMainForm lMain = new TestMainForm())
            using (StandardForm lOther = new StandardForm())
            using (TestUserControl c = new TestUserControl())
            {
                // Update counts nest: c is begun twice, and the main form keeps the wait cursor
                // until c ends twice. An update on another form also shows the cursor on the main
                // form, never on that form itself.
                lOther.BeginUpdate();
                c.BeginUpdate();
                c.BeginUpdate();
                Assert.AreEqual(Cursors.WaitCursor, lMain.Cursor);
                Assert.AreEqual(Cursors.Default, lOther.Cursor);
                c.EndUpdate();
                lOther.EndUpdate();
                Assert.AreEqual(Cursors.WaitCursor, lMain.Cursor);
                c.EndUpdate();
                Assert.AreEqual(Cursors.Default, lMain.Cursor);
                Assert.IsFalse(lMain.Loading);
            }
        }

        [Test]
        public void DragStartsAfterMovingMoreThanFivePixels()
        {
            using (TestUserControl c = new TestUserControl())
            {
                // From (10,10), (12,13) is 2+3 = 5 pixels away and starts nothing, while (13,13)
                // is 3+3 = 6 pixels away and starts one drag. Both points are under 5 pixels in
                // straight-line distance, so the summed offsets are what count.
                c.Press(10, 10);
                c.Move(12, 13);
                Assert.AreEqual(0, c.DragStarts);
                c.Move(13, 13);
                Assert.AreEqual(1, c.DragStarts);

                // Releasing the button ends the press, so a later large move starts no drag.
                c.Press(10, 10);
                c.Release(10, 10);
                c.Move(30, 30);
                Assert.AreEqual(1, c.DragStarts);
            }
        }

        [Test]
        public void SystemMenuClicksItsEntriesForTheirCommands()
        {
            using (Form f = new Form())
            {
                SystemMenu m = new SystemMenu(f);
                SystemMenuItem a = m.Append("First");
                SystemMenuItem b = m.Append("Second");
                int lClicks = 0;
                b.Click += (s, e) => lClicks++;
                a.Click += (s, e) => Assert.Fail("wrong entry");

                // Message 0x112 with id 0x101 reaches the second entry, b, and is handled. Message
                // 0x111 with the same id is not intercepted, and neither is 0x112 with id 0x102.
                Message lMessage = Message.Create(f.Handle, 0x112, (IntPtr)0x101, IntPtr.Zero);
                Assert.IsTrue(m.Intercept(ref lMessage));
                Assert.AreEqual(1, lClicks);
                lMessage = Message.Create(f.Handle, 0x111, (IntPtr)0x101, IntPtr.Zero);
                Assert.IsFalse(m.Intercept(ref lMessage));
                lMessage = Message.Create(f.Handle, 0x112, (IntPtr)0x102, IntPtr.Zero);
                Assert.IsFalse(m.Intercept(ref lMessage));
                Assert.AreEqual(1, lClicks);
                Assert.IsTrue(m.InsertSeparator(0));
                // A zero window handle has no system menu, and the constructor throws.
                Assert.Throws<NoSystemMenuException>(() => new SystemMenu(IntPtr.Zero));
            }
        }

        [Test]
        public void PropertyDialogAndSubMenuShowTheirContent()
        {
            using (PropertyDialog d = new PropertyDialog())
            {
                Uri u = new Uri("http://localhost/");
                // The dialog's property grid is given the very object passed in.
                d.ShowReadonlyObject(u);
                Assert.AreSame(u, ((PropertyGrid)d.Controls.Find("propertyGrid", true)[0]).SelectedObject);
            }
            ContextMenuStrip lMenu = new ContextMenuStrip();
            // Setting ParentMenu or ParentItem builds the items at once, into the menu or into the
            // item's drop-down.
            new TestSubMenu().ParentMenu = lMenu;
            Assert.AreEqual("Built", lMenu.Items[0].Text);
            ToolStripMenuItem lItem = new ToolStripMenuItem();
            new TestSubMenu().ParentItem = lItem;
            Assert.AreEqual("Built", lItem.DropDownItems[0].Text);
        }
    }
}
