//Types de fondu que DestroyAfterTime applique avant de détruire son objet
public enum FadeType { Lights }
