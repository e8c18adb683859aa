/*
 * Contract for a native picture view that displays an object under a PictureView.AutoDisposeMode.
 * It exposes a nullable cAspectRatioXsurY_nf64 and a settable PictureView, cViewManagee_pv.
 */
namespace net.obrenor.Gui {
    public interface PictureViewNatif {
        void affiche(object ù, PictureView.AutoDisposeMode ùautoDispose_u8);
        double? cAspectRatioXsurY_nf64 { get; }
        PictureView cViewManagee_pv { get; set; }
    }
}
