// placeholder effect
