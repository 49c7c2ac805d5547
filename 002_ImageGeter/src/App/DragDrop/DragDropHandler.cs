using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.DragDrop {
    internal partial class DragDropHandler {
        /// <summary>
        /// ドラッグを始めるまでにマウスが動ける範囲．
        /// </summary>
        private Rectangle _DragBox = Rectangle.Empty;

        public event DragMouseEventHandler BeginDrag {
            add { _DragMouseHandler += value; }
            remove { _DragMouseHandler -= value; }
        }
        /// <summary>
        /// ドラッグするデータを求めます．
        /// </summary>
        public event DragDataMouseEventHandler DragDataRequested {
            add { _DragDataMouseHandler += value; }
            remove { _DragDataMouseHandler -= value; }
        }
        public event DragEnterEventHandler DragPrepare {
            add { _DragEnterHandler += value; }
            remove { _DragEnterHandler -= value; }
        }
        public event DragOverEventHandler DragOver {
            add { _DragOverHandler += value; }
            remove { _DragOverHandler -= value; }
        }
        public event DragDataEventHandler DragEnd {
            add { _DragDataHandler += value; }
            remove { _DragDataHandler -= value; }
        }

        /// <summary>
        /// 自分からのドラッグを受け入れるかどうか．
        /// </summary>
        public bool SelfDragDropOnly {
            get { return _SelfDragDropOnly; }
            set { _SelfDragDropOnly = value; }
        }

        /// <summary>
        /// 自分から始めるドラッグで許す効果．
        /// </summary>
        public DragDropEffects SelfDragDropPermission {
            get { return _SelfDragDropPermission; }
            set { _SelfDragDropPermission = value; }
        }

        /// <summary>
        /// 受け入れるデータ形式を加えます．
        /// </summary>
        public void AddAcceptableType(DragDropEffects effect, String format) {
            _AcceptableTypes.Add(new DragFormat(effect, format));
        }

        private void MouseDownProc(Object sender, MouseEventArgs e) {
            _DragBox = Rectangle.Empty;
            if (e.Button != MouseButtons.Left) {
                return;
            }
            DragMouseEventArgs _Args = new DragMouseEventArgs(e);
            OnBeginDrag(_Args);
            if (_Args.Cancel) {
                return;
            }
            Size _Size = SystemInformation.DragSize;
            _DragBox = new Rectangle(e.X - _Size.Width / 2, e.Y - _Size.Height / 2, _Size.Width, _Size.Height);
        }

        private void MouseMoveProc(Object sender, MouseEventArgs e) {
            if ((e.Button & MouseButtons.Left) == 0 || _DragBox.IsEmpty || _DragBox.Contains(e.X, e.Y)) {
                return;
            }
            _DragBox = Rectangle.Empty;
            DragDataMouseEventArgs _Args = new DragDataMouseEventArgs(e);
            if (_DragDataMouseHandler != null) {
                _DragDataMouseHandler(owner, _Args);
            }
            String[] _Formats = _Args.Data.GetFormats();
            if (_Formats.Length == 0) {
                return;
            }
            _Args.Data.SetData("DragControl", owner);
            OnDragStarted(_SelfDragDropPermission, _Formats[0]);
            owner.DoDragDrop(_Args.Data, _SelfDragDropPermission);
        }

        /// <summary>
        /// ドロップされたデータを受け取ります．
        /// </summary>
        private void DropProc(Object sender, DragEventArgs e) {
            if (_PermittedDragDropEffects == DragDropEffects.None) {
                return;
            }
            _PermittedDragDropEffects = DragDropEffects.None;
            foreach (DragFormat _Acceptable in _AcceptableTypes) {
                if (e.Data.GetDataPresent(_Acceptable.FormatString)) {
                    OnDragEnd(new DragDataEventArgs(e, e.Data.GetData(_Acceptable.FormatString), _Acceptable.FormatString));
                    return;
                }
            }
        }

        private void DropHandleEffectDeciderProc(DragEnterEventArgs e) {
            OnDragPrepare(e);
        }

        private void DropHandleCancelerProc(DragOverEventArgs e) {
            OnDragOver(e);
        }

        protected virtual void OnBeginDrag(DragMouseEventArgs e) {
            if (_DragMouseHandler != null) {
                _DragMouseHandler(owner, e);
            }
        }

        /// <summary>
        /// 自分からのドラッグが始まるときに呼ばれます．前のドラッグの状態を消します．
        /// </summary>
        public virtual void OnDragStarted(DragDropEffects effect, String format) {
            _PermittedDragDropEffects = DragDropEffects.None;
        }

        protected virtual void OnDragPrepare(DragEnterEventArgs e) {
            if (_DragEnterHandler != null) {
                _DragEnterHandler(owner, e);
            }
        }

        protected virtual void OnDragOver(DragOverEventArgs e) {
            if (_DragOverHandler != null) {
                _DragOverHandler(owner, e);
            }
        }

        protected virtual void OnDragEnd(DragDataEventArgs e) {
            if (_DragDataHandler != null) {
                _DragDataHandler(owner, e);
            }
        }

        private void DisposedProc(Object sender, EventArgs e) {
            owner.MouseDown -= new MouseEventHandler(MouseDownProc);
            owner.MouseMove -= new MouseEventHandler(MouseMoveProc);
            owner.DragEnter -= new DragEventHandler(DragEnterProc);
            owner.DragOver -= new DragEventHandler(DragOverProc);
            owner.DragDrop -= new DragEventHandler(DropProc);
            owner.Disposed -= new EventHandler(DisposedProc);
        }
    }
}
