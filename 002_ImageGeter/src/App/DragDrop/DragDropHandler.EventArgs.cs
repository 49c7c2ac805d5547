/*
 * Holds the state and event-argument types of a drag-and-drop helper attached to one control, plus
 * its logic for deciding whether an incoming drag may be dropped there. The constructor hooks the
 * owner's dispose, mouse and drag events. On drag enter, the effects the source allows are matched
 * against the registered acceptable formats, DropHandleEffectDeciderProc may cancel through a
 * flag, and the surviving effects are stored. Drag over then offers those stored effects only when
 * its canceler callback sets Accept. Each callback stage receives a copy of the platform's event
 * data with an added Cancel, Accept or data field.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace App.DragDrop {
    /// <summary>
    /// ドラッグアンドドロップを行うクラスです．
    /// </summary>
    internal partial class DragDropHandler {
        private DragMouseEventHandler _DragMouseHandler;
        private DragDataMouseEventHandler _DragDataMouseHandler;
        private DragEnterEventHandler _DragEnterHandler;
        private DragOverEventHandler _DragOverHandler;
        private DragDataEventHandler _DragDataHandler;
        /// <summary>
        /// Control whose events drive this handler; left unassigned when the constructor receives
        /// null.
        /// </summary>
        protected readonly Control owner;
        private DragDropEffects _SelfDragDropPermission;
        private Int32 _LastDragOverX;
        private Int32 _LastDragOverY;
        /// <summary>
        /// Checked in DragEnterProc: while false, a drag whose data names the owner as its
        /// "DragControl" is refused.
        /// </summary>
        private bool _SelfDragDropOnly;
        /// <summary>
        /// Holds DragFormat entries; DragEnterProc casts each element to DragFormat.
        /// </summary>
        private ArrayList _AcceptableTypes;
        /// <summary>
        /// Effects settled on at drag enter; None makes DragOverProc refuse for the rest of that
        /// drag.
        /// </summary>
        private DragDropEffects _PermittedDragDropEffects;
        /// <summary>
        /// Pairs a data format name with the effects under which that format is accepted.
        /// </summary>
        private struct DragFormat {
            public readonly DragDropEffects Effect;
            public readonly String FormatString;
            public DragFormat(DragDropEffects effect, String format_string) {
                this.Effect = effect;
                this.FormatString = format_string;
            }
        }
        public delegate void DragMouseEventHandler(object sender, DragMouseEventArgs e);
        public delegate void DragDataEventHandler(object sender, DragDataEventArgs e);
        public delegate void DragEnterEventHandler(object sender, DragEnterEventArgs e);
        public delegate void DragOverEventHandler(object sender, DragOverEventArgs e);
        public delegate void DragDataMouseEventHandler(object sender, DragDataMouseEventArgs e);

        /// <summary>
        /// MouseEventArgs に取り消しフラグを付加したクラスです．
        /// </summary>
        public class DragMouseEventArgs : MouseEventArgs {
            /// <summary>
            /// Starts false, for handlers to set.
            /// </summary>
            public bool Cancel;
            public DragMouseEventArgs(MouseEventArgs e)
                : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) {
                Cancel = false;
            }
        }
        /// <summary>
        /// MouseEventArgs にドラッグするデータを付加したクラスです．
        /// </summary>
        public class DragDataMouseEventArgs : MouseEventArgs {
            /// <summary>
            /// Starts as an empty data object, for handlers to fill with the data to drag.
            /// </summary>
            public DataObject Data;
            public DragDataMouseEventArgs(MouseEventArgs e)
                : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) {

                this.Data = new DataObject();
            }
        }
        /// <summary>
        /// DragEventArgs にドロップされたデータを付加したクラスです．
        /// </summary>
        public class DragDataEventArgs : DragEventArgs {
            /// <summary>
            /// ドラッグされたデータの表現．
            /// </summary>
            public readonly Object DroppedObject;

            /// <summary>
            /// タイプ名称．
            /// </summary>
            public readonly String TypeName;

            /// <summary>
            /// Copies the platform's drag data, key state, position and effects, and adds the
            /// dropped object and its type name.
            /// </summary>
            public DragDataEventArgs(DragEventArgs e, Object droppedObject, String objectType)
                : base(e.Data, e.KeyState, e.X, e.Y, e.AllowedEffect, e.Effect) {

                this.DroppedObject = droppedObject;
                this.TypeName = objectType;
            }
        }
        /// <summary>
        /// DragEventArgs に取り消しフラグを付加したクラスです．
        /// </summary>
        public class DragEnterEventArgs : DragEventArgs {
            /// <summary>
            /// Read by DragEnterProc after the decider runs; true refuses the drag.
            /// </summary>
            public bool Cancel;
            public DragEnterEventArgs(DragEventArgs e)
                : base(
                e.Data, e.KeyState, e.X, e.Y, e.AllowedEffect, e.Effect) {

                this.Cancel = false;
            }
        }
        /// <summary>
        /// DragEventArgs に受け入れフラグを付加したクラスです．
        /// </summary>
        public class DragOverEventArgs : DragEventArgs {
            /// <summary>
            /// Starts false, so the drag-over callback must set it for the drop to be offered.
            /// </summary>
            public bool Accept;
            public DragOverEventArgs(DragEventArgs e)
                : base(
                e.Data, e.KeyState, e.X, e.Y, e.AllowedEffect, e.Effect) {

                this.Accept = false;
            }
            /// <summary>
            /// Inverse view of Accept; setting Rejected to true clears Accept.
            /// </summary>
            public bool Rejected {
                get { return !this.Accept; }
                set { this.Accept = !value; }
            }
        }
        /// <summary>
        /// DragDropHandler のコンストラクタです．
        /// </summary>
        public DragDropHandler(Control control) {
            // The list is created before the null check, so even an ownerless handler has an empty
            // acceptable-type list.
            this._AcceptableTypes = new ArrayList();

            if (control == null) {
                return;
            }

            this.owner = control;
            this._SelfDragDropOnly = false;
            this.owner.Disposed += new EventHandler(this.DisposedProc);
            this.owner.MouseDown += new MouseEventHandler(this.MouseDownProc);
            this.owner.MouseMove += new MouseEventHandler(this.MouseMoveProc);
            this.owner.DragEnter += new DragEventHandler(this.DragEnterProc);
            this.owner.DragOver += new DragEventHandler(this.DragOverProc);
            this.owner.DragDrop += new DragEventHandler(this.DropProc);
        }
        /// <summary>
        /// ドラッグされたデータを受け入れられるか判定します．
        /// </summary>
        private void DragEnterProc(Object sender, DragEventArgs e) {
            // Resets the permitted effects first so a refused or cancelled drag leaves
            // DragOverProc refusing.
            this._PermittedDragDropEffects = DragDropEffects.None;
            IDataObject _IDataObject = e.Data;

            // 自分でドラッグした．

            if (this._SelfDragDropOnly == false
                && _IDataObject.GetDataPresent("DragControl")
                && (Control)_IDataObject.GetData("DragControl") == this.owner) {

                // A drag this owner started itself, identified by the "DragControl" entry, is
                // refused while _SelfDragDropOnly is false.
                e.Effect = DragDropEffects.None;
                return;
            }

            e.Effect = DragDropEffects.None;

            // Candidate effects, checked in this order. For each one the source allows, the first
            // acceptable entry that lists it and whose format is present adds it to Effect.
            // Example: the source allows Copy|Move and the only entry is Copy with a format the
            // data carries, so Effect becomes Copy.
            DragDropEffects[] _Effects = new DragDropEffects[4]{
                DragDropEffects.Copy, DragDropEffects.Link,
                DragDropEffects.Move, DragDropEffects.Scroll };

            foreach (DragDropEffects _Effect in _Effects) {
                if ((e.AllowedEffect & _Effect) != DragDropEffects.None) {
                    foreach (DragFormat _Acceptable in this._AcceptableTypes) {
                        if ((_Acceptable.Effect & _Effect) != DragDropEffects.None
                            && _IDataObject.GetDataPresent(_Acceptable.FormatString)) {

                            e.Effect |= _Effect;
                            break;
                        }
                    }
                }
            }

            // No match means no decider call and nothing stored.
            if (e.Effect == DragDropEffects.None) {
                return;
            }

            // The decider gets a copy of the event data; only its Cancel flag is read back, so
            // Effect changes made on the copy do not reach e.
            DragEnterEventArgs _DragEnterEventArgs =
                new DragEnterEventArgs(e);
            this.DropHandleEffectDeciderProc(_DragEnterEventArgs);

            if (_DragEnterEventArgs.Cancel) {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Stored for DragOverProc to offer on each move.
            this._PermittedDragDropEffects = e.Effect;
        }
        /// <summary>
        /// ドラッグ中のドロップ効果を決定します．
        /// </summary>
        private void DragOverProc(Object sender, DragEventArgs e) {
            // A drag refused at enter stays refused.
            if (this._PermittedDragDropEffects == DragDropEffects.None) {
                e.Effect = DragDropEffects.None;
                return;
            }

            // The stored effects are offered only when the canceler sets Accept, which defaults to
            // false.
            DragOverEventArgs _DragOverEventArgs =
                new DragOverEventArgs(e);
            this.DropHandleCancelerProc(_DragOverEventArgs);

            if (_DragOverEventArgs.Accept) {
                e.Effect = this._PermittedDragDropEffects;
                return;
            }

            e.Effect = DragDropEffects.None;
        }
    }
}
