/*
 * Shows a ColorDialog so that it opens beside its owner window instead of at its default position.
 * When an owner is given, ShowDialogEx records the owner handle and installs a CBT hook on the
 * current thread just before the modal call. HookProc then runs on that thread as windows are
 * activated. On the first activation it puts the activated window's top-left corner at the owner's
 * top-right corner, removes the hook and clears hHook. The two static fields carry this state from
 * the call to the callback, so they hold one owner and one hook at a time.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

public static class ColorDialogEx
{
    [StructLayout(LayoutKind.Sequential)]
    private struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width { get { return Right - Left; } }
        public int Height { get { return Bottom - Top; } }
    }

    private static IntPtr hOwner = IntPtr.Zero;
    private static IntPtr hHook = IntPtr.Zero;

    private delegate IntPtr HOOKPROC(int nCode, IntPtr wParam, IntPtr lParam);
    // Kept in a field so that the delegate handed to the native hook is not collected while hooked.
    private static readonly HOOKPROC hookProc = HookProc;

    private const int GWL_HINSTANCE = -6;
    private const int WH_CBT = 5;
    private const int HCBT_ACTIVATE = 5;
    private const uint SWP_NOSIZE = 1U;
    private const uint SWP_NOZORDER = 0x0004U;
    private const uint SWP_NOACTIVATE = 0x0010U;

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);
    [System.Runtime.InteropServices.DllImport("kernel32.dll")]
    private static extern IntPtr GetCurrentThreadId();
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern IntPtr SetWindowsHookEx(int idHook, HOOKPROC lpfn, IntPtr hInstance, IntPtr threadId);
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool UnhookWindowsHookEx(IntPtr hHook);
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern IntPtr CallNextHookEx(IntPtr hHook, int nCode, IntPtr wParam, IntPtr lParam);
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

    private static IntPtr GetWindowHInstance(IntPtr hWnd)
    {
        return GetWindowLong(hWnd, GWL_HINSTANCE);
    }

    private static IntPtr SetWindowsHookEx(HOOKPROC lpfn, IntPtr hInstance, IntPtr threadId)
    {
        return SetWindowsHookEx(WH_CBT, lpfn, hInstance, threadId);
    }

    private static RECT GetWindowRect(IntPtr hWnd)
    {
        RECT rect;
        GetWindowRect(hWnd, out rect);
        return rect;
    }

    private static bool SetWindowPos(IntPtr hWnd, int x, int y)
    {
        // Passing a zero size together with SWP_NOSIZE keeps the window's current size.
        // SWP_NOZORDER makes the insert-after value ignored, and SWP_NOACTIVATE avoids activating
        // the window again from inside the activation hook.
        return SetWindowPos(hWnd, 0, x, y, 0, 0, SWP_NOSIZE | SWP_NOZORDER | SWP_NOACTIVATE);
    }

    public static DialogResult ShowDialogEx(this ColorDialog Me, IWin32Window owner = null)
    {
        // Without an owner there is nothing to align to, so no hook is installed.
        if (owner == null)
            return Me.ShowDialog();

        hOwner = owner.Handle;
        IntPtr hInstance = GetWindowHInstance(owner.Handle);
        IntPtr threadId = GetCurrentThreadId();
        // The hook must be in place before ShowDialog, because the dialog window is created and
        // activated inside that modal call on this same thread.
        hHook = SetWindowsHookEx(hookProc, hInstance, threadId);

        if (owner != null)
            return Me.ShowDialog(owner);

        return Me.ShowDialog();
    }

    private static IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
    {
        if (nCode == HCBT_ACTIVATE)
        {
            // For HCBT_ACTIVATE, wParam is the handle of the window being activated. For example,
            // an owner rectangle with Left=100, Top=50 and Right=500 puts the dialog's top-left
            // corner at (500, 50), directly to the right of the owner.
            RECT parentRect = GetWindowRect(hOwner);
            int x = parentRect.Right;
            int y = parentRect.Top;
            SetWindowPos(wParam, x, y);
            // Unhooking after the first activation means later activations, such as focus
            // returning to the dialog, do not move it again.
            UnhookWindowsHookEx(hHook);
            hHook = IntPtr.Zero;
        }

        // Every call, including other CBT codes, is passed on to the next hook in the chain.
        return CallNextHookEx(hHook, nCode, wParam, lParam);
    }
}
